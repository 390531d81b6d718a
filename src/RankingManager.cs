/*
 * Maps a score to a letter A to E through StaticData thresholds and prefixes a letter with its
 * StaticData color string; the instance persists across scenes and registers in StaticData on
 * Start.
 */
using UnityEngine;

public class RankingManager : MonoBehaviour {
	
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	// Use this for initialization
	void Start () {
		StaticData.rankingManager = this;
	}

	public string getRanking(int ranking){
		var rankStr = string.Empty;
		// The first threshold met wins, checked from rankA down; scores below rankD get E.
		if (ranking >= StaticData.rankA)
			rankStr = "A";
		else if (ranking >= StaticData.rankB)
			rankStr = "B";
		else if (ranking >= StaticData.rankC)
			rankStr = "C";
		else if (ranking >= StaticData.rankD)
			rankStr = "D";
		else 
			rankStr = "E";
		
		return rankStr;	
	}
	
	public string ColorizeRanking(string ranking){
		if(ranking == "A")
			ranking = StaticData.colorA + ranking;
		else if(ranking == "B")
			ranking = StaticData.colorB + ranking;
		else if(ranking == "C")
			ranking = StaticData.colorC + ranking;	
		else if(ranking == "D")
			ranking = StaticData.colorD + ranking;
		else if(ranking == "E")
			ranking = StaticData.colorE + ranking;
		
		// Any other string, including an already colored one, comes back unchanged.
		return ranking;
	}
}
