/*
 * Internal listener with two callbacks, one for a popup click and one for a cancel-button click.
 */
namespace IgaworksUnityAOS
{
    internal interface IgawLiveOpsPopupUnityEventListener
    {
        void onPopupClick();
        void onCancelPopupBtnClick();
    }
}
