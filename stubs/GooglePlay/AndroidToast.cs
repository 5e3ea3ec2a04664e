// Stand-in for the Android Native plug-in's AndroidToast: there is no Android here, so no toast is shown.
public static class AndroidToast
{
    public static void ShowToastNotification(string text)
    {
    }
}
