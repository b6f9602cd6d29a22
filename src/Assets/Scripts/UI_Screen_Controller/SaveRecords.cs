/*
 * Stores per-mission progress as PlayerPrefs ints keyed by a prefix plus the mission number, so
 * stars for mission 3 go under "stars3". Unset keys read as 0, so a new mission has score 0, no
 * stars, no owner flag and an unseen instruction.
 */
using UnityEngine;

public class SaveRecords : MonoBehaviour {

	private static string keyWord = "mission score";
	private static string concered = "concered";
    private static string instruct = "inctruct";
    private static string starsOwn = "stars";

    public static void CastelConcured(int missionNum)
    {
        PlayerPrefs.SetInt(concered + missionNum, 1);
    }

	private TargetDamage missionScore;
    public static void SetStars(int num, int missionNum)
    {
        PlayerPrefs.SetInt(starsOwn + missionNum, num);
    }

    public static int GetStars(int missionNum)
    {
        return PlayerPrefs.GetInt(starsOwn + missionNum);
    }

    public static int GetCastelOwner(int missionNum)
    {
        return PlayerPrefs.GetInt(concered + missionNum);
    }

    public static bool SeenInstruct(int num)
    {
        if (PlayerPrefs.GetInt(instruct + num) == 0)
        {
            return false;
        }

        return true;
    }

    public static void OffInstruct(int num)
    {
        PlayerPrefs.SetInt(instruct + num, 1);
    }

    /// <summary>
    /// Keeps the best score only; an equal or lower record leaves the stored value untouched.
    /// </summary>
    public static void SetScore(int record, int missionNum)
	{
		if(PlayerPrefs.GetInt(keyWord + missionNum) < record)
		{
			PlayerPrefs.SetInt(keyWord + missionNum, record);
		}
	}

	public static int GetScore(int missionNum)
	{
		return PlayerPrefs.GetInt(keyWord + missionNum);
	}

}
