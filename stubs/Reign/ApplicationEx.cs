// Stand-in for the Reign plug-in's ApplicationEx helper (global namespace, as the caller uses it).
public static class ApplicationEx
{
	public static void Quit()
	{
		UnityEngine.Application.Quit();
	}
}
