/*
 * Fills a records menu with each song's saved Easy, Hard and Khaos scores from PlayerPrefs and
 * shows a rank sprite for each score. Awake blanks every text and hides every rank, then Start
 * reads the saved scores through GetValues.
 */
using UnityEngine;

[System.Serializable]
public class MenuRecord : MonoBehaviour {

	public exSpriteAnimation[] ex2DRank;

	public TextMesh[] UI_EasyScore;

	public TextMesh[] UI_HardScore;

	public TextMesh[] UI_KhaosScore;

	private int[] score;

	public virtual void Awake ()  {
		// Song numbers run from 1 to howManySong, so the text arrays need howManySong entries and
		// ex2DRank needs three per song.
		for (int i = 1; i <= PreserveVar.howManySong; i++)
		{
			UI_EasyScore[i - 1].text = string.Empty;
			UI_HardScore[i - 1].text = string.Empty;
			UI_KhaosScore[i - 1].text = string.Empty;
			ex2DRank[i - 1].gameObject.SetActive(false);
		}
		score = new int[3];
	}

	public virtual void Start ()  {
		GetValues();
	}

	public virtual void GetValues ()  {
		for (int i = 1; i <= PreserveVar.howManySong; i++)
		{
			score[0] = PlayerPrefs.GetInt("Pref_Song" + i + "_EasyScore");
			score[1] = PlayerPrefs.GetInt("Pref_Song" + i + "_HardScore");
			score[2] = PlayerPrefs.GetInt("Pref_Song" + i + "_KhaosScore");
			// A missing key reads as 0, so an unplayed chart shows NO DATA.
			if (score[0] == 0)
			{
				UI_EasyScore[i - 1].text = "NO DATA";
			}
			else if (score[0] != 0)
			{
				// "n0" adds group separators and no decimals.
				UI_EasyScore[i - 1].text = score[0].ToString("n0");
			}
			if (score[1] == 0)
			{
				UI_HardScore[i - 1].text = "NO DATA";
			}
			else if (score[1] != 0)
			{
				UI_HardScore[i - 1].text = score[1].ToString("n0");
			}
			if (score[2] == 0)
			{
				UI_KhaosScore[i - 1].text = "NO DATA";
			}
			else if (score[2] != 0)
			{
				UI_KhaosScore[i - 1].text = score[2].ToString("n0");
			}
			for (int n = 0; n < 3; n++)
			{
				// Ranks sit three per song in Easy, Hard, Khaos order, so song 2 Hard gives
				// (2-1)*3+1 = 4.
				int rankNum = (i - 1) * 3 + n;
				// Only exactly 1,000,000,000 earns S; 950,000,000 gets A, and anything under
				// 600,000,000 hides the sprite.
				if (score[n] == 1000000000)
				{
					ex2DRank[rankNum].Play("RankS");
					ex2DRank[rankNum].gameObject.SetActive(true);
				}
				else if (score[n] >= 900000000)
				{
					ex2DRank[rankNum].Play("RankA");
					ex2DRank[rankNum].gameObject.SetActive(true);
				}
				else if (score[n] >= 750000000)
				{
					ex2DRank[rankNum].Play("RankB");
					ex2DRank[rankNum].gameObject.SetActive(true);
				}
				else if (score[n] >= 600000000)
				{
					ex2DRank[rankNum].Play("RankC");
					ex2DRank[rankNum].gameObject.SetActive(true);
				}
				else if (score[n] < 600000000)
				{
					ex2DRank[rankNum].gameObject.SetActive(false);
				}
			}
		}
	}
}
