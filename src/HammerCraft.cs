/*
 * While this object is active, each press of the action button opens or closes the craft panel
 * through the scene's GameCanvas.
 */
using UnityEngine;

public class HammerCraft : MonoBehaviour {

    private GameCanvas gameCanvas;
    private void Start()
    {
        gameCanvas = FindObjectOfType<GameCanvas>();
    }

    private void Update()
    {
        if(CnControls.CnInputManager.GetButtonDown("MyButton"))
            gameCanvas.ButtonPanelCraft();
         
    }
}
