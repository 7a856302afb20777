using UnityEngine;
using UnityEngine.UI;

namespace UnityShared.Localisation
{
	// Shows the text of its key on the Text beside it, each time it is enabled.
	public class TranslatedText : MonoBehaviour
	{
		public string text = "";

		private void OnEnable()
		{
			// Runs on each enable, so a changed key shows only after re-enabling.
			GetComponent<Text>().text = LocalisationManager.Get().GetTranslation( text );
		}
	}
}
