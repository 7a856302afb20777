using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_RateStar : MonoBehaviour, IPointerEnterHandler, IPointerUpHandler {

    public PopUpRateUsController RateUsController;
    public int StarNumber;
    private Image Star;
    private static int SelectedStar = 0;
    
    private void Awake() {
        Star = GetComponent<Image>();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // When the mouse is hovering over the star leave a reference as to what star number that actual is.
        Debug.Log(string.Format("The cursor entered the selectable UI element."));
        SelectedStar = StarNumber;
    }

    public void OnPointerUp(PointerEventData eventData) {
        // on release, remove the popup and show a new one.
        RateUsController.DismissPopup();
        if (SelectedStar <= 3) {
            RateUsController.Show1StarPopUp(StarNumber);
        } else {
            RateUsController.Show5StarPopUp(StarNumber);
        }
    }

    public void Update() {
        // In here we need to constanctly check so wthere the mouse is hovering is the reference we have so we can update the star colour increment.
        if (StarNumber <= SelectedStar) {
            Star.color = RateUsController.SelectedStarColour;
        } else {
            Star.color = RateUsController.UnselectedStarColour;
        }
    }
}
