/*
 * Holds one player's profile, balance, progress and current hand state as public fields, with no
 * behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player {

	/// <summary>
	/// ChatPanelCtrl and OnChatInput prefix their PlayerPrefs keys with this value, so each account
	/// keeps its own recent chat messages.
	/// </summary>
	public string tpId;
	/// <summary>
	/// ChatPanelCtrl puts this before the player's own chat lines.
	/// </summary>
	public string name;
	public string email;
	public string fbId;
	public string twId;
	public string gcId;
	public string gpId;
	public string avatarId;
	public int chipsBal;
	public int xp;
	public int level;
	public int levelup_xp_in;
	public bool nufCompleted;
	public Prefrences prefrences;
	public string pushId;
	public string pushToken;
	public string tpToken;
	public string fbToken;

	public int regType;
	public bool isFollowing;
	public int handsPlayed;
	public int handsWon;
	public bool isSeen;
	public string handId;
	public int bestPot;
	public int lastBet;
	public string currentGift;
	public bool isBlocked;
	public string state;
	public int seatIndex = 75;
	/// <summary>
	/// Both lists start empty rather than null on a new instance.
	/// </summary>
	public List<string> cards = new List<string>();
	public string bestHand;
	public List<TpAchievement> achievements = new List<TpAchievement>();
	public bool IsRoundWinner;
	public Texture fb_texture = null;
	public int RoundStartChips;
	public int UnreadAchievements=0;
	public bool IsKicked;
	public bool IsBusted;
}
