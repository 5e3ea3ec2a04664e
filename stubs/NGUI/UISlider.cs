// Stand-in for NGUI (Unity UI plug-in): UISlider, a progress bar the user can drag; it keeps the bar's value.
public class UISlider : UIProgressBar
{
}
