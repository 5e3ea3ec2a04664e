using UnityEngine;

namespace Pelteto {
/// <summary>
/// app settings이 클래스이의 인스턴스는 유니티 에디터에서 생성되며
/// 각 버전별로 asset파일에 따로 저장되어 관리된다.
/// 해당 버전으로 장고에 접속하기 위해서는 원하는 버전에 대한 asset을 찾아서
/// resources에 AppSettings파일로 복사해야 한다.
/// </summary>
public class AppSettings : ScriptableObject
{
	private const string assetName = "AppSettings";

	private static AppSettings _instance = null;
	public static AppSettings instance {
		get {
			if(_instance == null) {
				// Loads lazily from Resources on first access; if the asset is missing it stays
				// null and the load is retried on the next access.
				_instance = Resources.Load(assetName) as AppSettings;
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Kept as an ObscuredString so the value is not held as plain text in memory.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString androidWebClientId;

	public string assetNameSuffix;
	public string extraBundleNamePrefix = "__";
}
}
