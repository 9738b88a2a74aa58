/// <summary>
/// Serializable pair of a score and its leaderboard identifier.
/// </summary>
[System.Serializable]
class LeaderboardClass {

	public System.Int64 score;
	public System.String leaderboardId;

	public LeaderboardClass(System.Int64 sc, System.String id) {
		score = sc;
		leaderboardId = id;
	}
}
