/*
 * Holds one leaderboard row. fb_img stays null until a texture is assigned.
 */
using UnityEngine;

public class LeaderboardPlayer{
	public string player_id;
	public string player_fb_id;
	public string player_name;
	public string player_avatar_id;
	public int global_rank;
	public string player_reg_type;
	public double chips_won;
	public Texture fb_img=null;
}
