/*
 * Sends HTTP GET and POST requests to DOMAIN plus a path, and delivers the decoded JSON response
 * through callbacks. Each call creates a WWW and runs a coroutine on the shared singleton that
 * waits for it, then either parses the body or reports an error string. The singleton is created
 * on first use as a persistent GameObject, or taken from a scene instance in Awake. Callers get
 * the WWW back at once, before the request completes.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class ServerManager:MonoBehaviour {
	private static ServerManager _instance;
	
	public static string DOMAIN = "http://203.0.113.10/example/";
	
	/// <summary>
	/// Adding the component runs Awake, which also assigns _instance. DontDestroyOnLoad keeps the
	/// coroutine host alive across scene loads.
	/// </summary>
	private static ServerManager instance {
			get {
					
					if (_instance == null) {
							GameObject go = new GameObject("ServerManager");
							_instance = go.AddComponent<ServerManager>();
							DontDestroyOnLoad(go);
					}
					return _instance;
			}
	}

	/// <summary>
	/// Turns on logging of request URLs and of error warnings.
	/// </summary>
	[SerializeField] private bool _debugMode = false;

	/// <summary>
	/// A scene-placed instance replaces any earlier one as the target for all static calls.
	/// </summary>
	void Awake() {
		_instance = this;
	}
	
	public static WWW Get(string requestString, UnityEngine.Events.UnityAction<Hashtable> onComplete = null, UnityEngine.Events.UnityAction<string> onFail = null) {
		if(instance._debugMode) {
			Debug.Log(string.Format("ServerManager:Get - url={0}", DOMAIN+requestString));
		}

		WWW www = new WWW(DOMAIN+requestString);
		instance.StartCoroutine(instance.WaitForRequest(www, onComplete, onFail));
		return www;
	}
	
	/// <summary>
	/// Works like the Hashtable version, but the response must be a JSON array whose every element
	/// is an object.
	/// </summary>
	public static WWW Get(string requestString, UnityEngine.Events.UnityAction<Hashtable[]> onComplete = null, UnityEngine.Events.UnityAction<string> onFail = null) {

		if(instance._debugMode) {
			Debug.Log(string.Format("ServerManager:Get - url={0}", DOMAIN+requestString));
		}

		WWW www = new WWW(DOMAIN+requestString);
		instance.StartCoroutine(instance.WaitForRequest(www, onComplete, onFail));
		return www;
	}

	
	/// <summary>
	/// Each dictionary entry becomes a form field, so the body is sent as a regular form post.
	/// </summary>
	public static WWW Post(string requestString, Dictionary<string, string> post, UnityEngine.Events.UnityAction<Hashtable> onComplete = null, UnityEngine.Events.UnityAction<string> onFail = null) {
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> post_arg in post) {
			form.AddField(post_arg.Key, post_arg.Value);
		}
		
		if(instance._debugMode) {
			Debug.Log(string.Format("ServerManager:Post - url={0}", DOMAIN+requestString));
		}
		WWW www = new WWW(DOMAIN+requestString, form);
		
		instance.StartCoroutine(instance.WaitForRequest(www, onComplete, onFail));
		return www;
	}

	public static WWW Post(string requestString, Hashtable postJSON, UnityEngine.Events.UnityAction<Hashtable> onComplete = null, UnityEngine.Events.UnityAction<string> onFail = null) {
		// Convert the string into a byte array
		UTF8Encoding encoding = new System.Text.UTF8Encoding();  
		
		// This is the way to specify special headers for a request
		Dictionary<string,string> postHeader = new Dictionary<string, string>();
		
		// The JSON is sent as UTF-8 bytes in the raw body with a text/json content type, not as
		// form fields.
		string jsonString = postJSON.toJson();

		if(instance._debugMode) {
			Debug.Log(string.Format("ServerManager:Post - url={0}, json={1}", DOMAIN+requestString, jsonString));
		}
		postHeader.Add("Content-Type", "text/json");
		postHeader.Add("Content-Length", jsonString.Length.ToString());
		
		// Here we create the WWW object with the object data and our special headers
		WWW www = new WWW(DOMAIN+requestString, encoding.GetBytes(jsonString), postHeader);
		
		instance.StartCoroutine(instance.WaitForRequest(www, onComplete, onFail));
		return www;
	}
	
	private IEnumerator WaitForRequest(WWW www, UnityEngine.Events.UnityAction<Hashtable> onComplete, UnityEngine.Events.UnityAction<string> onFail)
	{
		// Yielding the WWW suspends the coroutine until the download finishes or fails.
		yield return www;
		
		// check for errors
	    if (www.error == null)
	    {
			if(onComplete != null) {
				try {
					// A response that is not a JSON object makes the cast throw. That exception,
					// or any exception from onComplete itself, is logged and swallowed, and onFail
					// is not called.
					onComplete((Hashtable)MiniJSON.jsonDecode(www.text));
				} catch(System.Exception e) {
					Debug.LogError(string.Format("ServerManager:WaitForRequest - Failed: www.text={0}, exception={1}", www.text, e));
				}
			}
	    }
	    else
	    {
			if(_debugMode) {
				Debug.LogWarning(string.Format("ServerManager - {0} error: {1}", www.url, www.error));
			}
			if(onFail != null) {
				onFail(string.IsNullOrEmpty(www.text) ? www.error : www.text);
			}
	    }
	}
	
	private IEnumerator WaitForRequest(WWW www, UnityEngine.Events.UnityAction<Hashtable[]> onComplete, UnityEngine.Events.UnityAction<string> onFail)
	{
		yield return www;

		// check for errors
		if (www.error == null)
		{
			if(onComplete != null) {
				try {
					// A top-level value that is not an array, or any element that is not an
					// object, throws and ends in the log below.
					object[] arr = ((ArrayList)MiniJSON.jsonDecode(www.text)).ToArray();
					Hashtable[] ret = new Hashtable[arr.Length];
					for(int i = 0, imax = arr.Length; i < imax; ++i) {
						ret[i] = (Hashtable)arr[i];
					}
					onComplete(ret);
				} catch(System.Exception e) {
					Debug.LogError(string.Format("ServerManager:WaitForRequest - Failed: www.text={0}, exception={1}", www.text, e));
				}
			}
		}
		else
		{
			if(_debugMode) {
				Debug.LogWarning(string.Format("ServerManager - {0} error: {1}", www.url, www.error));
			}
			if(onFail != null) {
				onFail(string.IsNullOrEmpty(www.text) ? www.error : www.text);
			}
		}
	}
}
