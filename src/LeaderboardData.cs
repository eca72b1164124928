/*
 * Holds one leaderboard row: rank, collected count, name, portrait and whether it is the local
 * player. It also keeps a reference to the UI strip that shows the row.
 */
using UnityEngine;

public class LeaderboardData {
	public int rank;
	public int collectableCount;
	public string name;
	public Sprite potrait;
	public bool isMe;
    private LeaderboardStrip _uiComponent;
    public LeaderboardData (string name, int collected, int position, string img, bool isMe)
	{
		this.name 				= 		name;
		this.collectableCount 	= 		collected;
		this.rank				=		position ;

        // The img key is resolved to a Sprite through the player ship's config.
        potrait                 =       Singleton<GameManager>.Instance.PlayerShipObject.Config.GetPotraitByIndex(img);

        this.isMe 				=		isMe;
	}

    public LeaderboardStrip uiComponent
    {
        get { return _uiComponent; }
        set { _uiComponent = value; }
       
    }
}
