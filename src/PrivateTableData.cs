/*
 * The private-table boot rules from the server's config: the boot range, and the step boots are rounded to.
 */
using UnityEngine;

public struct PrivateTableData {
	public int max_boot;
	public int min_boot;
	public int multiple;
	public int round;
}
