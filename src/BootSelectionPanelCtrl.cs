/*
 * Runs the boot selection panel; the same script sits on the panel and on its clickable children.
 * On the panel, Start subscribes to onGetBootListSuccess and requests the list, and the handler
 * then shows the panel's parts and one Boot and BootAmount pair per entry. Clicking a boot sends a
 * room join request in BOOT_MODE with that entry's boot value and then closes the panel. Clicking
 * SmokeBg or CloseTexture only closes it.
 */
using UnityEngine;
using SimpleJSON;

public class BootSelectionPanelCtrl : MonoBehaviour
{
    public JSONNode bootList;
    // Use this for initialization
    void Start ()
    {
        if (transform.name == "BootSelectionPanel")
        {
            GameManager.Instance.onGetBootListSuccess += GetBootListSuccess;
            GameManager.Instance.GetBootList();
        }
    }
    private void GetBootListSuccess(JSONNode list)
    {
        GameManager.Instance.onGetBootListSuccess -= GetBootListSuccess;
        // Unity's == reports a destroyed component as null, so a reply that arrives after the
        // panel has closed stops here.
        if (this == null)
        {
            return;
        }
        bootList = list;
        transform.Find("PreloaderTexture").gameObject.SetActive(false);
        transform.Find("BgTexture").gameObject.SetActive(true);
        transform.Find("Label").gameObject.SetActive(true);
        transform.Find("CloseTexture").gameObject.SetActive(true);
        // Children are numbered from 1 but the list from 0. Each Boot child is renamed to its list
        // index, so Boot3 becomes "2" and its OnClick reads bootList[2]. The panel needs Boot and
        // BootAmount children for every entry.
        for (int i = 1; i <= list.Count; i++)
        {
            transform.Find("Boot" + i).gameObject.SetActive(true);
            // The enabled field is stored as text and must parse as true or false; disabled boots
            // are drawn at half alpha.
            if (!bool.Parse((string)list[i-1]["enabled"]))
            {
                transform.Find("Boot" + i).GetComponent<UITexture>().alpha = 0.5f;
            }
            transform.Find("BootAmount"+ i).gameObject.SetActive(true);
            transform.Find("BootAmount"+ i).GetComponent<UILabel>().text = (string)list[i-1]["boot"];
            transform.Find("Boot" + i).gameObject.name = (i-1).ToString();
        }
    }
    void OnClick()
    {
        if (transform.name == "SmokeBg")
        {
            Destroy(transform.parent.gameObject);
        }
        else if (transform.name == "CloseTexture")
        {
            Destroy(transform.parent.gameObject);
        }
        else
        {
            // Disabled boots are refused here, and the panel stays open.
            if(!bool.Parse((string)transform.parent.GetComponent<BootSelectionPanelCtrl>().bootList[int.Parse(transform.name)]["enabled"]))
            {
                Debug.Log("Not allowed!");
                return;
            }
            GameManager.Instance.RoomJoinReq(GameManager.Instance.BOOT_MODE, (string)transform.parent.GetComponent<BootSelectionPanelCtrl>().bootList[int.Parse(transform.name)]["boot"]);
            Destroy(transform.parent.gameObject);
        }
    }
}
