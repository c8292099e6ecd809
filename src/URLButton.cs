using UnityEngine;
public class URLButton : MonoBehaviour
{
	private string bundle;
	private string companyName;
	void Awake (){
		bundle = Application.bundleIdentifier;
		SetCompanyName();
	}
	private void SetCompanyName(){
		switch(bundle.Substring(0,15)){
		case "com.vendoralpha":
			companyName = "Vendor+Alpha";
			break;
		case "com.vendorbravo":
			companyName = "Vendor+Bravo";
			break;
		case "com.vendorgamma":
			companyName = "Vendor+Gamma";
			break;
		case "com.vendordelta":
			companyName = "Vendor+Delta";
			break;
		case "com.vendoromega":
			companyName = "Vendor+Omega";
			break;
		default:
			break;
		}
	}
	public void FreeGamesBtn(){
		SetCompanyName();
		if(Debug.isDebugBuild){
			Debug.Log(companyName);
		}
		#if UNITY_ANDROID
		Application.OpenURL( "market://search?q=pub:"+companyName);
		#else
		Application.OpenURL("https://itunes.apple.com/ru/search?term="+companyName+"&media=software&lang=ru");
		#endif
	}
	public void RateUs(){
		if(Debug.isDebugBuild){
			Debug.Log(bundle);
		}
		#if UNITY_ANDROID
		Application.OpenURL( "market://details?id="+bundle);
		#else
		Application.OpenURL("https://itunes.apple.com/ru/app/"+bundle);
		#endif
	}
}
