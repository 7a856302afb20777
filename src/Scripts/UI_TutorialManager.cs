using UnityEngine;

// The runner's tutorial hint: shown when its screen opens, unless disabled (for the run after an extra chance),
// until the player's first move hides it.
public class UI_TutorialManager : UI_BaseManager
{
	public GameObject	m_tTutorialObject;

	private bool		m_bDisabled;
	private bool		m_bTutorial;

	public override void DoOnEnable()
	{
		m_bTutorial = WillShowTutorial();
		m_tTutorialObject.SetActive(m_bTutorial);
	}

	public void SetDisabled(bool i_bValue)
	{
		m_bDisabled = i_bValue;
	}

	public bool WillShowTutorial()
	{
		return !m_bDisabled;
	}

	public bool IsDisabled()
	{
		return m_bDisabled;
	}

	public void HideTutorial()
	{
		m_bTutorial = false;
		m_tTutorialObject.SetActive(false);
	}

	public bool IsTutorial()
	{
		return m_bTutorial;
	}
}
