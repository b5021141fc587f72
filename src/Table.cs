/*
 * Holds a table's settings and live round state. A new instance starts Idle, with an empty players
 * list, fresh turn and game-over data, and hukumCardVal "-1".
 */
using UnityEngine;
using System.Collections.Generic;

public class Table {

	public string id;
	public string gameId;
	/// <summary>
	/// SingleDealerCtrl compares a clicked dealer's id with this and ignores the click when they
	/// match.
	/// </summary>
	public string dealerId;
	public int bootAmount;
	public string variation;
	public string currentCrownIndex;
	public int roundStartsIn;

	public int potLimit;
	public int blindLimit;
	public int chaalLimit;
	public int currentPot;
	public TableStates state = TableStates.Idle;
	public List<Player> players = new List<Player>();
	public TpCurrentTurnData turnData = new TpCurrentTurnData ();
	public GameOverData gameOverData = new GameOverData();
	public string type;
	public int currentBetVal;
	public string hukumCardVal="-1";
	public bool is_fast=false;
	public bool is_private_table=false;
	public int turn_time = 0;
	public int ssturn_time = 0;
}
