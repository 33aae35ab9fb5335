using UnityEngine;

/// <summary>
/// SDK下载回调
/// </summary>
public class ProcessDeepLinkMngr : MonoBehaviour
{
    public static ProcessDeepLinkMngr Instance { get; private set; }

    public string deeplinkURL;
   
    void Awake()
   {
       //如果单例实例为空，则为此实例赋值
       if (Instance == null)
       {
           // Only the first instance subscribes to deep link events and survives scene loads;
           // later copies destroy themselves.
           Instance = this;
           Application.deepLinkActivated += onDeepLinkActivated;
           if (!string.IsNullOrEmpty(Application.absoluteURL))
           {
               // Cold start and Application.absoluteURL not null so process Deep Link.
               Debug.Log("AbsoluteURL: " + Application.absoluteURL);
               onDeepLinkActivated(Application.absoluteURL);
           }
           // Initialize DeepLink Manager global variable.
           else
           {
               // On a cold start without a launch URL the field holds the marker "[None]"; a launch
               // URL is kept in it above.
               deeplinkURL = "[None]";
           }
           //告诉unity不要立即销毁这个单例
           //当前物体在不同场景加载时，不会被销毁
           DontDestroyOnLoad(base.gameObject);
       }
       else
       {
           //销毁单例，在一个场景中，确保单例的唯一
           Destroy(base.gameObject);
       }
   }

   private void onDeepLinkActivated(string url)
   {
       Debug.Log(">>>>>>>>>>>>>>>>>>onDeepLink:"+url);
       //处理打开安装包后拉起的DeepLink-url
       deeplinkURL = url;
   }
}
