/*
 * Holds one gift's id, name and cost, all as strings.
 */
using UnityEngine;

public class TpGift {
    public string id;
    public string name;
    public string cost;
}
