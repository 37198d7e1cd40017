// (int)value + 1 is the GPGLeaderboardTimeScope
public enum LeaderboardTimeScope
{
	Today = 0,
	Week,
	AllTime
}
