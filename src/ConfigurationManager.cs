/*
 * Holds configuration values as public fields with defaults: numeric limits, string settings that
 * start empty, an int list, an update flag and private-table settings. The class has no methods,
 * so whatever fills it writes the fields directly.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public  class ConfigurationManager
{
    /// <summary>
    /// Only owr_val_min and owr_val_max have initializers; the other ints start at zero.
    /// </summary>
    public int owr_val_min = 1000, owr_val_max = 10000, min_boot, min_fact, max_pot, max_bet;

    public float owr_cmax = 0.2f;

    public string app_url = string.Empty;

    public string app_tag = string.Empty;

    public string app_name = string.Empty;

    public string app_img = string.Empty;

    public string ach_img = string.Empty;

    public string lvl_imgs = string.Empty;

    public string lvl_imga = string.Empty;

    public List<int> lvl_anim = new List<int>();

    public string inv_tbl_fb = string.Empty;

    public string inv_tbl_gn = string.Empty;

    public string inv_game = string.Empty;

    public string brag_lvl = string.Empty;

    public string brag_ach = string.Empty;

    public string inv_tbl_pv = string.Empty;

    public bool force_update;

    public PrivateTableData private_table_data;


}
