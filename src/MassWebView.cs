/*
 * Fetches an ad layout as JSON from a server, downloads its images one after another, and on
 * request builds a full-screen overlay under an active Canvas that fades in, scales to fit the
 * canvas and fades out when a close button or the back button is pressed. Preloading moves state_
 * from NONE to PRELOADING to PRELOADED. Showing needs PRELOADED, and DestroyResources puts the
 * state back to NONE, so a preload must run again before each show. When isAdCacheEnabled_ is set,
 * a successful preload replaces the copy of the JSON and images kept under persistentDataPath, and
 * a failed preload falls back to that copy. The nested AdConfig holds the parsed layout, which is
 * shared by parsing, the layout maths and the element classes whose Show methods build the UI
 * objects.
 */
using SolvaVo.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JalvaBex.MiniJSON;
using System;
using System.IO;

public class MassWebView : Singleton<MassWebView>
{
	// The current version
	const float					AD_VERSION = 0.1f;

	// Currently used actions
	const string				BUTTON_ACTION_OPEN_URL = "open_url";
	/// <summary>
	/// Action strings matched in AdImageButtonAction.Show; any other action string leaves its
	/// button with no click listener.
	/// </summary>
	const string				BUTTON_ACTION_SHOW_APP = "show_app";

	// Currently used types
	const string				TYPE_AD_IMAGE = "ad_image";
	/// <summary>
	/// Type strings matched by GetAdElementValueFromObject; an element of any other type makes the
	/// whole config fail to parse.
	/// </summary>
	const string				TYPE_AD_IMAGE_BUTTON = "ad_image_button";
	const string				TYPE_AD_IMAGE_BUTTON_ACTION = "ad_image_button_action";
	
	/// <summary>
	/// Duration handed to MoverTimer for both the fade-in and the fade-out.
	/// </summary>
	const float					FADE_TIME = 0.2f;

	/// <summary>
	/// Static switch for every disk-cache read, write and delete; while it is false,
	/// _LoadAdFromCache returns false, so any preload failure is reported as a failure.
	/// </summary>
	public static bool			isAdCacheEnabled_ = false;

	/// <summary>
	/// One config reused across preloads: Reset clears it before each server fetch, and ad elements
	/// read its images through _webView.adConfig_ when they are shown.
	/// </summary>
	AdConfig					adConfig_ = new AdConfig();
	Canvas						canvas_;
	RectTransform				canvasRectTransform_;
	/// <summary>
	/// Keys of imageFiles_ copied into a list so the sequential download chain can walk them by
	/// index; _LoadAdFromCache rebuilds the same list.
	/// </summary>
	List<string>				imageDownloadList_ = new List<string>();

	private State				state_;
	private Action				preloadSuccessEvent_;
	private Action				preloadFailureEvent_;
	private Action				showStartEvent_;
	private Action				showEndEvent_;

	/// <summary>
	/// Index of the next image to fetch; it advances only after a texture has arrived for the
	/// current one.
	/// </summary>
	int							imageDownloadListCounter_;

	/// <summary>
	/// Canvas size used for the last layout; _ShowWebView zeroes it so the first
	/// CheckChangeResolution call always lays out.
	/// </summary>
	float						previousScreenWidth_;
	float						previousScreenHeight_;
	
	/// <summary>
	/// Root of the overlay; while it is non-null an ad is on screen and _ShowWebView refuses to
	/// build another.
	/// </summary>
	GameObject					root_;
	MoverTimer					rootMoverTimer_;
	CanvasGroup					rootCanvasGroup_;
	/// <summary>
	/// Current fade alpha from 0 to 1, updated by EventMoveToProgress and passed to every MoveTo
	/// call together with the fade range.
	/// </summary>
	float						rootVisibility_;
	RectTransform				backgroundRectTransform_;
	/// <summary>
	/// Container for the ad elements, which are placed in the ad's own units (size_); its
	/// localScale and anchoredPosition map that space onto the canvas.
	/// </summary>
	RectTransform				scaleRootRectTransform_;

	public enum State
	{
		NONE,
		PRELOADING,
		PRELOADED
	}

	// ---------------------------------------------------------------------------------------
	void Awake()
	{
		// No preload has been started, so only _PreloadWebView can move on from here.
		state_ = State.NONE;
	}

	// ---------------------------------------------------------------------------------------
	public static void Initialization() 
	{
		// Only the access to Instance does work here; the DoNothing call just uses the result.
		MassWebView instance = MassWebView.Instance;
		instance.DoNothing();
	}

	// ---------------------------------------------------------------------------------------
	void DoNothing()
	{
	}

	// ---------------------------------------------------------------------------------------
	void SetCanvas()
	{
		// Takes the first entry in the returned array whose own GameObject is active; if none is
		// active, canvas_ keeps its previous value.
		Canvas[] canvases = FindObjectsOfType<Canvas>();
		for(int i = 0; i < canvases.Length; i++)
		{
			if(canvases[i].gameObject.activeSelf)
			{
				canvas_ = canvases[i];
				canvasRectTransform_ = canvas_.GetComponent<RectTransform>();
				break;
			}
		}
	}
	
	// ---------------------------------------------------------------------------------------
	void PreloadSuccess()
	{
		// The old disk copy is deleted before the new one is saved because _DeleteAdFromCache
		// reads the stored JSON to learn which image files to remove; saving first would make it
		// read the new config instead.
		state_ = State.PRELOADED;
		_DeleteAdFromCache();
		_SaveAdToCache(adConfig_);
		
		if(preloadSuccessEvent_ != null)
		{
			preloadSuccessEvent_();
		}
	}
	
	// ---------------------------------------------------------------------------------------
	void PreloadFailure()
	{
		// _LoadAdFromCache fills adConfig_ in place, so on success the cached ad replaces whatever
		// partial data the failed fetch left, and isOk_ is true.
		if(_LoadAdFromCache(adConfig_))
		{
			state_ = State.PRELOADED;
			if(preloadSuccessEvent_ != null)
			{
				preloadSuccessEvent_();
			}
		}
		else
		{
			// Returning to NONE lets a later PreloadWebView call start again.
			state_ = State.NONE;
			if(preloadFailureEvent_ != null)
			{
				preloadFailureEvent_();
			}
		}
	}

	// ---------------------------------------------------------------------------------------
	void ShowStart()
	{
		
		if(showStartEvent_ != null)
		{
			showStartEvent_();
		}
	}
	
	// ---------------------------------------------------------------------------------------
	void ShowEnd()
	{
		
		if(showEndEvent_ != null)
		{
			showEndEvent_();
		}
	}

	// ---------------------------------------------------------------------------------------
	public static void PreloadWebView(string _url, WWWForm _wwwForm, Action _successEvent,  Action _failureEvent)
	{
		Instance._PreloadWebView(_url, _wwwForm,  _successEvent, _failureEvent);
	}

	// ---------------------------------------------------------------------------------------
	void _PreloadWebView(string _url, WWWForm _wwwForm, Action _successEvent,  Action _failureEvent)
	{
		// Calls made while a preload is running or an ad is ready are ignored, and the earlier
		// callbacks stay registered.
		if(state_ != State.NONE)
		{
			return;
		}
		
		preloadSuccessEvent_ = _successEvent;
		preloadFailureEvent_ = _failureEvent;
		state_ = State.PRELOADING;

		// Without a connection the server is never contacted and the cached ad, if any, is used at
		// once.
		if(!MassPack.IsInternetConnection())
		{
			PreloadFailure();
			return;
		}
		
		// Clears the elements, the images and isOk_ so data from an earlier preload cannot mix
		// with the new response.
		adConfig_.Reset();
		_ServerAdConfig(_url, _wwwForm);
	}
	
	// ---------------------------------------------------------------------------------------
	void _ServerAdConfig(string _url, WWWForm _wwwForm)
	{
		WWW www = new WWW(_url, _wwwForm);
		// _ServerAdConfigResult receives the response; no connection id is needed for the config
		// request, so null is passed.
		StartCoroutine(QuaneRen.WaitForRequest(www, _ServerAdConfigResult, null));
	}
	
	// ---------------------------------------------------------------------------------------
	void _ServerAdConfigResult(FBResult _result, string _connectionId)
	{
		if(!String.IsNullOrEmpty(_result.Error))
		{
			QuaneRen.Log("_ServerAdConfigResult Error Response:\n" + _result.Error);
			PreloadFailure();
			return;
		}
		
		QuaneRen.Log(_result.Text);
		// A top-level JSON value that is not an object becomes null here.
		Dictionary<string, object> dictionary = Json.Deserialize(_result.Text) as Dictionary<string, object>;
		if(_ParseAdConfigServerData(adConfig_, dictionary))
		{
			// The raw text is kept so _SaveAdToCache can write exactly what the server sent and
			// _LoadAdFromCache can parse it again later.
			adConfig_.cachedJsonConfig_ = _result.Text;
			_DownloadMediaData();
		}
		else
		{
			PreloadFailure();
		}
	}

	/// <summary>
	/// Snapshots the image ids and starts a chain in which each finished download triggers the next
	/// one.
	/// </summary>
	void _DownloadMediaData()
	{
		imageDownloadList_.Clear();
		foreach(KeyValuePair<string, AdImageFile> kvp in adConfig_.imageFiles_)
		{
			imageDownloadList_.Add(kvp.Key);
		}
		
		QuaneRen.Log("_DownloadMediaData: " + imageDownloadList_.Count);
		// With zero images, _GetAdImageFile reports success immediately.
		imageDownloadListCounter_ = 0;
		_GetAdImageFile();
	}
	
	// ---------------------------------------------------------------------------------------
	void _DownloadMediaDataSuccess()
	{
		QuaneRen.Log("_DownloadMediaDataSuccess");
		adConfig_.isOk_ = true;
		PreloadSuccess();
	}

	// ---------------------------------------------------------------------------------------
	void _GetAdImageFile()
	{
		// All images are downloaded; only now is isOk_ set and the preload reported as successful.
		if(imageDownloadListCounter_ >= imageDownloadList_.Count)
		{
			_DownloadMediaDataSuccess();
			return;
		}
		
		AdImageFile adImageFile = adConfig_.imageFiles_[imageDownloadList_[imageDownloadListCounter_]];
		string _url = adImageFile.url_;
		QuaneRen.Log("_GetAdImageFile _url: " + _url);
		if(String.IsNullOrEmpty(_url))
		{
			PreloadFailure();
			return;
		}
		
		WWW www = new WWW(_url);
		// The image id travels as the connection id so the callback knows which entry to fill.
		StartCoroutine(QuaneRen.WaitForRequest(www, _GetAdImageFileResult, imageDownloadList_[imageDownloadListCounter_]));
	}
	
	// ---------------------------------------------------------------------------------------
	void _GetAdImageFileResult(FBResult _result, string _id)
	{
		// One failed image fails the whole preload, which then falls back to the disk copy.
		if(!String.IsNullOrEmpty(_result.Error))
		{
			QuaneRen.Log("_GetAdImageFileResult Error Response:\n" + _result.Error);
			PreloadFailure();
		}
		else if(_result.Texture != null)
		{
			QuaneRen.Log("_GetAdImageFileResult _result.Texture != null" + _id);
			AdImageFile adImageFile = adConfig_.imageFiles_[_id];
			adImageFile.texture_ = _result.Texture;
			adConfig_.imageFiles_[_id] = adImageFile;
			// Advancing before the next call keeps the downloads strictly one at a time, in the
			// order of imageDownloadList_.
			imageDownloadListCounter_++;
			_GetAdImageFile();
		}
		else
		{
			QuaneRen.Log("_GetAdImageFileResult _result.Texture == null" + _id);
			PreloadFailure();
		}
	}
	
	// ---------------------------------------------------------------------------------------
	bool _ParseAdConfigServerData(AdConfig _adConfig, Dictionary<string, object> _dictionary)
	{
		// Expects {"ad": {version, size, margins, background_color, ad_elements[], ad_images[]}};
		// any missing required part returns false. A missing ad_images list is accepted and leaves
		// imageFiles_ as it was.
		object obj = QuaneRen.GetObjectFromDictionary(_dictionary, "ad");
		if(obj != null)
		{
			Dictionary<string, object> rootDictionary = obj as Dictionary<string, object>;
			if(rootDictionary != null)
			{
				_adConfig.version_ = QuaneRen.GetFloatValueFromDictionary(rootDictionary, "version");
				if(_adConfig.version_ != AD_VERSION)
				{
					return false;
				}
				
				// The out arguments write straight into the config, so a rejected config can be
				// partly filled; isOk_ is still false then.
				if(!QuaneRen.GetVector2ValueFromDictionary(rootDictionary, "size", out _adConfig.size_))
				{
					return false;
				}
				
				if(!QuaneRen.GetVector4ValueFromDictionary(rootDictionary, "margins", out _adConfig.margins_))
				{
					return false;
				}

				if(!QuaneRen.GetColorValueFromDictionary(rootDictionary, "background_color", out _adConfig.backgroundColor_))
				{
					return false;
				}

				obj = QuaneRen.GetObjectFromDictionary(rootDictionary, "ad_elements");
				if(obj != null)
				{
					// Each element must parse, otherwise the whole config is rejected.
					_adConfig.elements_.Clear();
					List<object> list = obj as List<object>;
					foreach(object it in list)
					{
						AdElement element = GetAdElementValueFromObject(it);
						if(element == null)
						{
							return false;
						}
						
						_adConfig.elements_.Add(element);
					}
				}
				else
				{
					return false;
				}
				
				obj = QuaneRen.GetObjectFromDictionary(rootDictionary, "ad_images");
				if(obj != null)
				{
					_adConfig.imageFiles_.Clear();
					List<object> list = obj as List<object>;
					foreach(object it in list)
					{
						Dictionary<string, object> data = it as Dictionary<string, object>;
						// Every image entry needs both a non-empty id and a non-empty url.
						string id = QuaneRen.GetStringValueFromDictionary(data, "id");
						string url = QuaneRen.GetStringValueFromDictionary(data, "url");
						
						if(String.IsNullOrEmpty(id) || String.IsNullOrEmpty(url))
						{
							return false;
						}

						// The id is later used as a file name under persistentDataPath, so an id
						// that resolves outside that folder, or to the folder itself (for example
						// "../x"), rejects the config.
						if(!IsImageFileInCacheFolder(id))
						{
							return false;
						}
						
						AdImageFile adImageFile = new AdImageFile();
						adImageFile.url_ = url;
						// A duplicate id makes Dictionary.Add throw an ArgumentException.
						_adConfig.imageFiles_.Add(id, adImageFile);
					}
				}
			}
		}
		else
		{
			return false;
		}
		
		return true;
	}

	// ---------------------------------------------------------------------------------------
	public static bool ShowWebView(Action _startEvent, Action _endEvent)
	{
		return Instance._ShowWebView(_startEvent, _endEvent);
	}

	// ---------------------------------------------------------------------------------------
	void CheckChangeResolution()
	{
		// Runs once when the ad is shown and then every second through InvokeRepeating; it returns
		// early while the canvas size is unchanged.
		if(!adConfig_.isOk())
		{
			return;
		}

		float screenWidth = canvasRectTransform_.rect.width;
		float screenHeight = canvasRectTransform_.rect.height;
		if(previousScreenWidth_ == screenWidth &&
		   previousScreenHeight_ == screenHeight)
		{
			return;
		}

		previousScreenWidth_ = screenWidth;
		previousScreenHeight_ = screenHeight;

		// The background always covers the whole canvas, margins included.
		backgroundRectTransform_.sizeDelta = new Vector2(previousScreenWidth_, previousScreenHeight_);
		
		// Margins are fractions of the canvas size. Example: ad 400x800 (aspect 0.5), canvas
		// 1080x1920, all margins 0.1 gives marginL = marginR = 108 and marginT = marginB = 192, so
		// maxWidth = 864 and maxHeight = 1536. Because 0.5625 >= 0.5, height limits the fit and
		// scale = 1536/800 = 1.92, giving a width of 768.
		float targetAspect = adConfig_.size_.x / adConfig_.size_.y;
		float marginL = adConfig_.marginLeft() * screenWidth;
		float marginR = adConfig_.marginRight() * screenWidth;
		float marginT = adConfig_.marginTop() * screenHeight;
		float marginB = adConfig_.marginBottom() * screenHeight;
		float maxWidth = screenWidth - marginL - marginR;
		float maxHeight = screenHeight - marginT - marginB;
		float scale;
		bool isHeightDependent = false;
		if((maxWidth/maxHeight) >= targetAspect)
		{
			isHeightDependent = true;
			scale = maxHeight / adConfig_.size_.y;
		}
		else
		{
			scale = maxWidth / adConfig_.size_.x;
		}
		
		float posX = 0f;
		float posY = 0f;
		
		// Only the limiting axis is fitted exactly, so the offset is computed for x in the
		// width-limited case and for y in the height-limited case. Example: width 1000, marginL
		// 100, marginR 300, scaled ad width 600 gives p1 = -100 and p2 = -100, so posX = -100,
		// which leaves 100 on the left and 300 on the right.
		if(marginL != marginR && !isHeightDependent)
		{
			float p1 = -(screenWidth*0.5f - (scale*adConfig_.size_.x*0.5f) - marginL);
			float p2 =  (screenWidth*0.5f - (scale*adConfig_.size_.x*0.5f) - marginR);
			posX = (p1 + p2) * 0.5f;
		}
		
		if(marginT != marginB && isHeightDependent)
		{
			// Positive y is up, so a larger top margin pushes the ad down.
			float p1 = screenHeight*0.5f - (scale*adConfig_.size_.y*0.5f) - marginT;
			float p2 = -(screenHeight*0.5f - (scale*adConfig_.size_.y*0.5f) - marginB);
			posY = (p1 + p2) * 0.5f;
		}
		
		scaleRootRectTransform_.anchoredPosition = new Vector2(posX, posY);
		scaleRootRectTransform_.localScale = Vector3.one * scale;
	}

	// ---------------------------------------------------------------------------------------
	public static AdElement GetAdElementValueFromObject(object _object)
	{
		// Returns null for an unknown type or any missing position, size or colour. id and the
		// action strings are optional and may be null.
		Dictionary<string, object> data = _object as Dictionary<string, object>;
		string type = QuaneRen.GetStringValueFromDictionary(data, "type");
		switch(type)
		{
			case TYPE_AD_IMAGE:
			{
				Vector2 position;
				if(!QuaneRen.GetVector2ValueFromDictionary(data, "position", out position))
				{
					return null;
				}
				
				Vector2 size;
				if(!QuaneRen.GetVector2ValueFromDictionary(data, "size", out size))
				{
					return null;
				}
				
				string id = QuaneRen.GetStringValueFromDictionary(data, "id");
				Color color;
				if(!QuaneRen.GetColorValueFromDictionary(data, "color", out color))
				{
					return null;
				}

				return new AdImage(){ position_ = position, size_ = size, id_ = id, color_ = color };
			}
			
			case TYPE_AD_IMAGE_BUTTON:
			{
				Vector2 position;
				if(!QuaneRen.GetVector2ValueFromDictionary(data, "position", out position))
				{
					return null;
				}
				
				Vector2 size;
				if(!QuaneRen.GetVector2ValueFromDictionary(data, "size", out size))
				{
					return null;
				}
				
				string id = QuaneRen.GetStringValueFromDictionary(data, "id");
				Color color;
				if(!QuaneRen.GetColorValueFromDictionary(data, "color", out color))
				{
					return null;
				}
				
				Color colorNormal;
				if(!QuaneRen.GetColorValueFromDictionary(data, "color_normal", out colorNormal))
				{
					return null;
				}

				Color colorPressed;
				if(!QuaneRen.GetColorValueFromDictionary(data, "color_pressed", out colorPressed))
				{
					return null;
				}

				return new AdImageButton(){ position_ = position, size_ = size, id_ = id, color_ = color, colorNormal_ = colorNormal, colorPressed_ = colorPressed };
			}

			case TYPE_AD_IMAGE_BUTTON_ACTION:
			{
				Vector2 position;
				if(!QuaneRen.GetVector2ValueFromDictionary(data, "position", out position))
				{
					return null;
				}
				
				Vector2 size;
				if(!QuaneRen.GetVector2ValueFromDictionary(data, "size", out size))
				{
					return null;
				}
				
				string id = QuaneRen.GetStringValueFromDictionary(data, "id");
				Color color;
				if(!QuaneRen.GetColorValueFromDictionary(data, "color", out color))
				{
					return null;
				}
				
				Color colorNormal;
				if(!QuaneRen.GetColorValueFromDictionary(data, "color_normal", out colorNormal))
				{
					return null;
				}
				
				Color colorPressed;
				if(!QuaneRen.GetColorValueFromDictionary(data, "color_pressed", out colorPressed))
				{
					return null;
				}
				
				// The action fields are not checked here; Show decides what an unknown or empty
				// action does.
				string action = QuaneRen.GetStringValueFromDictionary(data, "action");
				string actionValue = QuaneRen.GetStringValueFromDictionary(data, "action_value");
				string actionValue2 = QuaneRen.GetStringValueFromDictionary(data, "action_value_2");

				return new AdImageButtonAction(){ position_ = position, size_ = size, id_ = id, color_ = color, colorNormal_ = colorNormal, colorPressed_ = colorPressed, action_ = action, actionValue_ = actionValue, actionValue2_ = actionValue2};
			}
		}
		
		return null;
	}
	
	// ---------------------------------------------------------------------------------------
	void _DeleteAdFromCache()
	{
		// Loads the stored config into a throwaway AdConfig to learn its image ids, then deletes
		// those files and the JSON; if the stored config does not load, nothing is deleted.
		// Loading also rebuilds imageDownloadList_, which the download chain has finished with by
		// this point.
		if(!isAdCacheEnabled_)
		{
			return;
		}
		
		AdConfig adConfig = new AdConfig();
		if(_LoadAdFromCache(adConfig))
		{
			_DeleteAdFromCache(adConfig);
		}
	}

	// ---------------------------------------------------------------------------------------
	string GetConfigFilePath()
	{
		return System.IO.Path.Combine(Application.persistentDataPath, "MassAdConfig.txt");
	}

	// ---------------------------------------------------------------------------------------
	string GetImageFilePath(string _id)
	{
		// The id is used directly as the file name, so its ending also decides the encoding in
		// _SaveAdToCache.
		return System.IO.Path.Combine(Application.persistentDataPath, _id);
	}

	// ---------------------------------------------------------------------------------------
	bool IsImageFileInCacheFolder(string _id)
	{
		try
		{
			// The trailing separator keeps the prefix test from matching a sibling folder whose
			// name merely starts with the same text; any exception from GetFullPath, such as
			// invalid characters, counts as outside.
			string basePath = Path.GetFullPath(Application.persistentDataPath);
			if(!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				basePath += Path.DirectorySeparatorChar;
			}
			string fullPath = Path.GetFullPath(GetImageFilePath(_id));
			// The length test excludes the folder itself, for example an empty id.
			return fullPath.StartsWith(basePath, StringComparison.Ordinal) && fullPath.Length > basePath.Length;
		}
		catch(Exception)
		{
			return false;
		}
	}

	// ---------------------------------------------------------------------------------------
	void _DeleteAdFromCache(AdConfig _adConfig)
	{
		if(!isAdCacheEnabled_)
		{
			return;
		}

		// Files that don't exist are skipped, so deleting a partly written cache still proceeds.
		string path = GetConfigFilePath();
		if(System.IO.File.Exists(path))
		{
			System.IO.File.Delete(path);
		}

		foreach(KeyValuePair<string, AdImageFile> kvp in _adConfig.imageFiles_)
		{
			path = GetImageFilePath(kvp.Key);
			if(System.IO.File.Exists(path))
			{
				System.IO.File.Delete(path);
			}
		}
	}

	// ---------------------------------------------------------------------------------------
	void _SaveAdToCache(AdConfig _adConfig)
	{
		if(!isAdCacheEnabled_)
		{
			return;
		}
		
		string path = GetConfigFilePath();
		System.IO.File.WriteAllText(path, _adConfig.cachedJsonConfig_);

		foreach(KeyValuePair<string, AdImageFile> kvp in _adConfig.imageFiles_)
		{
			path = GetImageFilePath(kvp.Key);
			// The id's ending, not the downloaded format, picks the encoding: "banner.jpg" is
			// written as JPEG and "banner.png" as PNG.
			if(path.EndsWith("jpg"))
			{
				byte[] bytes = (kvp.Value.texture_ as Texture2D).EncodeToJPG();
				System.IO.File.WriteAllBytes(path, bytes);
			}
			else
			{
				byte[] bytes = (kvp.Value.texture_ as Texture2D).EncodeToPNG();
				System.IO.File.WriteAllBytes(path, bytes);
			}
		}
	}
	
	// ---------------------------------------------------------------------------------------
	bool _LoadAdFromCache(AdConfig _adConfig)
	{
		if(!isAdCacheEnabled_)
		{
			return false;
		}

		// Reuses _ParseAdConfigServerData, so cached data passes the same checks as server data;
		// one missing or undecodable image fails the whole load, and isOk_ is set only when every
		// image loaded.
		string path = GetConfigFilePath();
		if(!System.IO.File.Exists(path))
		{
			QuaneRen.Log("_LoadAdFromCache 1");
			return false;
		}

		_adConfig.cachedJsonConfig_ = System.IO.File.ReadAllText(path);
		if( String.IsNullOrEmpty(_adConfig.cachedJsonConfig_))
		{
			QuaneRen.Log("_LoadAdFromCache 2");
			return false;
		}
		
		Dictionary<string, object> dictionary = Json.Deserialize(_adConfig.cachedJsonConfig_) as Dictionary<string, object>;
		if(_ParseAdConfigServerData(_adConfig, dictionary))
		{
			imageDownloadList_.Clear();
			foreach(KeyValuePair<string, AdImageFile> kvp in _adConfig.imageFiles_)
			{
				imageDownloadList_.Add(kvp.Key);
			}

			for(int i = 0; i < imageDownloadList_.Count; ++i)
			{
				path = GetImageFilePath(imageDownloadList_[i]);
				if(!System.IO.File.Exists(path))
				{
					QuaneRen.Log("_LoadAdFromCache 3: " + path);
					return false;
				}
				
				byte[] bytes = System.IO.File.ReadAllBytes(path);
				// The 2x2 size is only a placeholder; LoadImage resizes the texture to the decoded
				// image.
				Texture2D texture2D = new Texture2D(2, 2, TextureFormat.RGBA32, false);
				if(!texture2D.LoadImage(bytes))
				{
					QuaneRen.Log("_LoadAdFromCache 4: " + path);
					return false;
				}

				AdImageFile adImageFile = _adConfig.imageFiles_[imageDownloadList_[i]];
				adImageFile.texture_ = texture2D;
				_adConfig.imageFiles_[imageDownloadList_[i]] = adImageFile;
			}
			
			QuaneRen.Log("_LoadAdFromCache 6");
			_adConfig.isOk_ = true;
			return true;
		}
		
		QuaneRen.Log("_LoadAdFromCache 5");
		return false;
	}

	// ---------------------------------------------------------------------------------------
	bool _ShowWebView(Action _startEvent, Action _endEvent)
	{
		// Requires a completed preload and no overlay already on screen.
		if(state_ != State.PRELOADED || root_ != null)
		{
			return false;
		}

		if(!adConfig_.isOk())
		{
			return false;
		}
		
		showStartEvent_ = _startEvent;
		showEndEvent_ = _endEvent;

		// The canvas is looked up again on every show so the overlay attaches to whichever canvas
		// is active now.
		SetCanvas();
		GameObject go = new GameObject();
		go.name = "MassAdWindow";
		go.transform.SetParent(canvasRectTransform_);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		// Last sibling draws above the rest of the canvas.
		go.transform.SetAsLastSibling();
		go.AddComponent<RectTransform>();
		go.AddComponent<CanvasGroup>();
		root_ = go;
		rootMoverTimer_= MoverTimer.GetMover(root_.gameObject);
		rootCanvasGroup_ = go.GetComponent<CanvasGroup>();
		// Starts fully transparent; the fade below raises the alpha.
		rootVisibility_ = 0f;

		GameObject backgroundGo = new GameObject();
		backgroundGo.name = "BackgroundImage";
		backgroundGo.transform.SetParent(go.transform);
		backgroundGo.transform.localPosition = Vector3.zero;
		backgroundGo.transform.localRotation = Quaternion.identity;
		backgroundGo.transform.localScale = Vector3.one;
		backgroundGo.AddComponent<RectTransform>();
		backgroundGo.AddComponent<Image>();
		backgroundRectTransform_ = backgroundGo.GetComponent<RectTransform>();
		Image backgroundImage = backgroundGo.GetComponent<Image>();
		backgroundImage.color = adConfig_.backgroundColor_;

		GameObject scaleRoot = new GameObject();
		scaleRoot.name = "ScaleRoot";
		scaleRoot.transform.SetParent(go.transform);
		scaleRoot.transform.localPosition = Vector3.zero;
		scaleRoot.transform.localRotation = Quaternion.identity;
		scaleRoot.transform.localScale = Vector3.one;
		scaleRoot.AddComponent<RectTransform>();
		// Every ad element is parented here so a single scale maps all of them.
		scaleRootRectTransform_ = scaleRoot.GetComponent<RectTransform>();

		for(int i = 0; i < adConfig_.elements_.Count; ++i)
		{
			adConfig_.elements_[i].Show(scaleRootRectTransform_, this);
		}

		// Zeroing the stored size forces CheckChangeResolution to lay out now rather than wait a
		// second.
		previousScreenWidth_  = 0f;
		previousScreenHeight_ = 0f;
		CheckChangeResolution();

		// Cancelling first ensures only one repeating layout check runs, with a first call after 1
		// second and then one each second.
		CancelInvoke("CheckChangeResolution");
		InvokeRepeating("CheckChangeResolution", 1f, 1f);

		// ShowStart fires at once, while the back-button listener is added only when the fade-in
		// completes.
		rootMoverTimer_.MoveTo(FADE_TIME, 0f, 1f, rootVisibility_, EventMoveToSuccessShow, EventMoveToProgress);
		ShowStart();
		return true;
	}
	
	// ---------------------------------------------------------------------------------------
	void CancelButtonPressed()
	{
		// The back listener is removed before fading out so another back press cannot start a
		// second hide.
		MassPack.Instance.RemoveBackButtonPressedListener(EventBackButtonPressed);
		rootMoverTimer_.MoveTo(FADE_TIME, 1f, 0f, rootVisibility_, EventMoveToSuccessHide, EventMoveToProgress);
	}

	// ---------------------------------------------------------------------------------------
	void EventBackButtonPressed()
	{
		CancelButtonPressed();
	}

	// ---------------------------------------------------------------------------------------
	void OpenUrlButtonPressed(string _url)
	{
		Application.OpenURL(_url);
	}

	// ---------------------------------------------------------------------------------------
	void ShowAppButtonPressed(string _url)
	{
		MassPack.DisplayStoreProductInApp(_url);
	}

	// ---------------------------------------------------------------------------------------
	void EventMoveToSuccessShow()
	{
		MassPack.Instance.AddBackButtonPressedListener(EventBackButtonPressed);
	}
	
	// ---------------------------------------------------------------------------------------
	void EventMoveToSuccessHide()
	{
		// The repeating layout check stops before the transforms it uses are destroyed.
		CancelInvoke("CheckChangeResolution");
		DestroyResources();
		// DestroyResources has already set the state to NONE, so the end callback can start a new
		// preload.
		ShowEnd();
	}

	// ---------------------------------------------------------------------------------------
	void EventMoveToProgress(float _progress)
	{
		// The alpha is stored as well as applied so a later fade can start from the current value.
		rootCanvasGroup_.alpha = _progress;
		rootVisibility_ = _progress;
	}

	// ---------------------------------------------------------------------------------------
	void DestroyResources()
	{
		// The parsed config stays in memory, but the state goes back to NONE, so a new preload is
		// needed before the next show.
		Destroy(root_);

		root_ = null;
		rootMoverTimer_ = null;
		rootCanvasGroup_ = null;
		backgroundRectTransform_ = null;
		scaleRootRectTransform_ = null;
		state_ = State.NONE;
	}

	// ---------------------------------------------------------------------------------------
	public class AdConfig
	{
		public bool					isOk_;
		public float				version_;
		public Vector2				size_;
		/// <summary>
		/// Components are x = left, y = top, z = right, w = bottom, each a fraction of the canvas
		/// size.
		/// </summary>
		public Vector4				margins_;
		public Color				backgroundColor_;
		public List<AdElement>		elements_ = new List<AdElement>();
		public Dictionary<string, 
		MassWebView.AdImageFile>	imageFiles_ = new Dictionary<string, MassWebView.AdImageFile>();
		/// <summary>
		/// The raw server JSON, written to and read back from MassAdConfig.txt.
		/// </summary>
		public string				cachedJsonConfig_;

		public AdConfig()
		{
			Reset();
		}
		
		/// <summary>
		/// Leaves version_, size_, margins_, backgroundColor_ and cachedJsonConfig_ alone; parsing
		/// overwrites them.
		/// </summary>
		public void Reset()
		{
			isOk_ = false;
			elements_.Clear();
			imageFiles_.Clear();
		}
		
		public bool isOk()
		{
			return isOk_;
		}
		
		public float marginLeft()
		{
			return margins_.x;
		}
		
		public float marginTop()
		{
			return margins_.y;
		}
		
		public float marginRight()
		{
			return margins_.z;
		}
		
		public float marginBottom()
		{
			return margins_.w;
		}
	}
	
	// ---------------------------------------------------------------------------------------
	public class AdImageFile
	{
		public string					url_;
		public string					filePath_;
		public Texture					texture_;
	}
	
	// ---------------------------------------------------------------------------------------
	public abstract class AdElement
	{
		/// <summary>
		/// In the ad's own units, relative to ScaleRoot's centre.
		/// </summary>
		public Vector2					position_;
		public Vector2					size_;
		
		public abstract void			Show(Transform _parent, MassWebView _webView);

	}

	// ---------------------------------------------------------------------------------------
	public class AdImage : AdElement
	{
		public string			id_;
		public Color			color_;

		public override void			Show(Transform _parent, MassWebView _webView)
		{
			GameObject go = new GameObject();
			go.name = "AdImage";
			go.transform.SetParent(_parent);
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.AddComponent<RectTransform>();
			go.AddComponent<Image>();
			RectTransform rectTransform = go.GetComponent<RectTransform>();
			Image image = go.GetComponent<Image>();

			// A new RectTransform has centred anchors, so this positions the element relative to
			// ScaleRoot's centre.
			rectTransform.anchoredPosition = position_;
			rectTransform.sizeDelta = size_;
			image.color = color_;

			SetImage(image, _webView);
		}

		/// <summary>
		/// Leaves the Image without a sprite when id_ is empty, unknown in imageFiles_, or has no
		/// texture; otherwise the sprite covers the whole texture with a centred pivot.
		/// </summary>
		public void SetImage(Image _elementImage, MassWebView _webView)
		{
			if(String.IsNullOrEmpty(id_))
			{
				return;
			}

			AdImageFile adImageFile;
			if(!_webView.adConfig_.imageFiles_.TryGetValue(id_, out adImageFile))
			{
				return;
			}
			
			if(adImageFile.texture_ == null)
			{
				return;
			}
			
			_elementImage.sprite = Sprite.Create(adImageFile.texture_ as Texture2D, new Rect(0, 0, adImageFile.texture_.width, adImageFile.texture_.height), new Vector2(0.5f, 0.5f)); 
		}
	}

	// ---------------------------------------------------------------------------------------
	public class AdImageButton : AdImage
	{
		public Color			colorNormal_;
		public Color			colorPressed_;

		public override void			Show(Transform _parent, MassWebView _webView)
		{
			GameObject go = new GameObject();
			go.name = "AdImageButton";
			go.transform.SetParent(_parent);
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.AddComponent<RectTransform>();
			go.AddComponent<Image>();
			RectTransform rectTransform = go.GetComponent<RectTransform>();
			Image image = go.GetComponent<Image>();

			rectTransform.anchoredPosition = position_;
			rectTransform.sizeDelta = size_;
			image.color = color_;
			go.AddComponent<Button>();
			Button button = go.GetComponent<Button>();
			
			// Highlighted equals normal so hovering doesn't change the tint; only pressing does.
			ColorBlock colorBlock = ColorBlock.defaultColorBlock;
			colorBlock.normalColor = colorNormal_;
			colorBlock.highlightedColor = colorNormal_;
			colorBlock.pressedColor =colorPressed_;
			button.colors = colorBlock;

			// A plain image button always closes the ad with a fade-out.
			button.onClick.AddListener(delegate
			                           {
				                            _webView.CancelButtonPressed();
			                           });

			SetImage(image, _webView);
		}
	}

	// ---------------------------------------------------------------------------------------
	public class AdImageButtonAction : AdImageButton
	{
		public string			action_;
		public string			actionValue_;
		public string			actionValue2_;

		public override void			Show(Transform _parent, MassWebView _webView)
		{
			GameObject go = new GameObject();
			go.name = "AdImageButtonAction";
			go.transform.SetParent(_parent);
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.AddComponent<RectTransform>();
			go.AddComponent<Image>();
			RectTransform rectTransform = go.GetComponent<RectTransform>();
			Image image = go.GetComponent<Image>();
			
			rectTransform.anchoredPosition = position_;
			rectTransform.sizeDelta = size_;
			image.color = color_;
			go.AddComponent<Button>();
			Button button = go.GetComponent<Button>();
			
			ColorBlock colorBlock = ColorBlock.defaultColorBlock;
			colorBlock.normalColor = colorNormal_;
			colorBlock.highlightedColor = colorNormal_;
			colorBlock.pressedColor =colorPressed_;
			button.colors = colorBlock;

			// Action buttons open a URL or a store page without closing the ad.
			switch(action_)
			{
				case MassWebView.BUTTON_ACTION_OPEN_URL:
				{
					button.onClick.AddListener(delegate
				    {
						_webView.OpenUrlButtonPressed(actionValue_); 
				    });
					break;
				}

				case MassWebView.BUTTON_ACTION_SHOW_APP:
				{
					// Checked once when the button is built, not on each click; when the in-app
					// store view is unavailable, the button opens actionValue2_ as a URL instead.
					if(MassPack.CanDisplayStoreProductInApp(actionValue_))
					{
						button.onClick.AddListener(delegate
						                           {
							_webView.ShowAppButtonPressed(actionValue_);
						});
					}
					else
					{
						button.onClick.AddListener(delegate
						                           {
							_webView.OpenUrlButtonPressed(actionValue2_);
						});
					}

					break;
				}
			}

			SetImage(image, _webView);
		}
	}
}
