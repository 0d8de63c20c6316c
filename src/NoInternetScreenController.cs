using UnityEngine;

public class NoInternetScreenController : AbstractPopupScreenController {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void onOKClick()
    {
        controller.hide();
    }

    public override void onDisplay()
    {
        
    }

    public override string getCaptionText()
    {
        return LanguageManager.getLocalizedStringByKey("screen.caption.no.internet");
    }
}
