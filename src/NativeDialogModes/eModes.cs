/*
 * Two dialog modes, and WEBVIEW_DIALOG_MODE is zero, the default value.
 */
namespace NativeDialogModes
{
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG
	}
}
