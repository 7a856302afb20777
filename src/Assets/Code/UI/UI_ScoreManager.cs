/*
 * Shows the running score and the saved best score, and at game over settles the new best. The
 * score is read from the TheLogic component found in Start: GetScore copies logic.Score into
 * m_iScore. SetGameOverScoreText uses whatever m_iScore holds, so GetScore or SetScoreText must
 * run first for it to be current. It then writes any higher score to SaveData, toggles the
 * new-record marker and asks the rival manager to check for a new rival.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ScoreManager : UI_BaseManager
{
    // components
    public GameObject[] m_tBestScoreObjects;
    public Text m_tBestScoreText;
    public Text m_tScoreText;

    // variables
    private int m_iBestScore;
    private int m_iScore;


    // stuff of mine
	public GameObject logic_object;
    private TheLogic logic;
    
    public Text m_tGameOverBestScoreText;
    public Text m_tGameOverScoreText;

    public GameObject m_tNewRecord;

    public RivalManager rivalMan;


    private void Start()
	{
        // This lookup by name replaces any reference set in the inspector, and GetScore needs it
        // to have found the object.
        logic_object = GameObject.Find("TheLogic_Hi");
        logic = logic_object.GetComponent<TheLogic>();
	}

    /// <summary>
    /// The save compares against the stored best, but the return value compares against the cached
    /// m_iBestScore from SetBestScoreText. With cached 40, stored 50 and score 45, nothing is saved
    /// and the method still returns true.
    /// </summary>
    private bool SetBestScore(int i_iScore)
    {
        int iBestScore = SaveData.Instance.GetInt(ESaveDataKeyInt.BestScore);
        if (i_iScore > iBestScore)
        {
            SaveData.Instance.SetInt(ESaveDataKeyInt.BestScore, i_iScore);
        }

        if (i_iScore > m_iBestScore)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// i_bBest is not used; only the score text and m_iScore change.
    /// </summary>
    public void SetScore(int i_iScore, bool i_bBest)
    {
        SetScoreText(i_iScore);
    }

    public void ResetBestScore()
    {
        foreach(GameObject go in m_tBestScoreObjects)
        {
            go.SetActive(false);
        }
    }

    public void SetBestScoreText()
    {
        int iBestScore = SaveData.Instance.GetInt(ESaveDataKeyInt.BestScore);
        m_tBestScoreText.text = iBestScore.ToString();
        m_iBestScore = iBestScore;
    }

    public void SetScoreText(int i_iScore)
    {
        m_tScoreText.text = i_iScore.ToString();
        m_iScore = i_iScore;
    }

    public int GetBestScore()
    {
        return m_iBestScore;
    }

    public int GetScore()
    {
        m_iScore = logic.Score;

        return m_iScore;
    }


    public void SetGameOverScoreText()
    {
        
        m_tGameOverScoreText.text = m_iScore.ToString();
        int iBestScore = SaveData.Instance.GetInt(ESaveDataKeyInt.BestScore);
        // A tie with the stored best counts as no record, so the marker is hidden.
        if (m_iScore > iBestScore)
        {
            SaveData.Instance.SetInt(ESaveDataKeyInt.BestScore, m_iScore);
            m_tNewRecord.SetActive(true);
            m_tGameOverBestScoreText.text = m_iScore.ToString();

        }
        else
        {
            m_tNewRecord.SetActive(false);
            m_tGameOverBestScoreText.text = iBestScore.ToString();
        }

        rivalMan.CheckForGetNewRival();
    }

    
    

}
