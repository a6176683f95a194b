/*
 * Extension methods keep a player's score as an int under the "score" key of the Photon player
 * custom properties, and AddScore combines a read and a write of that same key.
 */
using ExitGames.Client.Photon;

public static class ScoreExtensions
{
    public static void SetScore(this PhotonPlayer player, int newScore)
    {
        Hashtable score = new Hashtable();
        score["score"] = newScore;
        player.SetCustomProperties(score, null, false);
    }

    public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent)
    {
        // Starts from GetScore, so a player with no stored score gets 0 plus the amount added.
        int score = player.GetScore();
        score += scoreToAddToCurrent;
		Hashtable setScore = new Hashtable();
        setScore["score"] = score;
        player.SetCustomProperties(setScore, null, false);
    }

    public static int GetScore(this PhotonPlayer player)
    {
        object score;
        if (player.customProperties.TryGetValue("score", out score))
        {
            // The cast expects the stored value to be a boxed int.
            return (int)score;
        }
        return 0;
    }
}
