/*
 * On click, after the base handling, clears LevelSelectController.needShowPlayDialog.
 */
using Welrinor;
public class CancelAutoPlayButton : WelrinorButtonInteractable
{
    protected override void OnClick()
    {
        base.OnClick();
        LevelSelectController.needShowPlayDialog = false;
    }

}
