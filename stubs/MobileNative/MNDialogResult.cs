// Stand-in for the Mobile Native Popups plug-in: MNDialogResult, the button a dialog was answered with.
public enum MNDialogResult { YES, NO }
