/*
 * The states a table goes through in a round, numbered as the server sends them in table_state.
 */
public enum TableStates {
	Idle = 0,
	WaitingForPlayers = 1,
	RoundCountDownStart = 2,
	BootCollectionStart = 3,
	BootCollectionEnd = 4,
	CardDealingStart = 5,
	CardDealingEnd = 6,
	TurnInProgress = 7,
	GameOver = 8
}
