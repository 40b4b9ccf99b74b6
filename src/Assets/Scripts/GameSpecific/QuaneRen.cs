/*
 * Groups static helpers shared by the game: frame time clamping, activation toggling, cached sine
 * and cosine, typed reads from JSON dictionaries, dispatch of web request results, device details
 * and integer formatting. Each dictionary reader looks a key up, turns the value into a string by
 * concatenation and parses it. They return 0, false, null or a zero vector when the key is missing
 * or parsing fails. The string builders share one static StringBuilder, so each result is copied
 * out with ToString before the next call clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class QuaneRen : MonoBehaviour
{
    /// <summary>
    /// Upper bound used by GetFrameTime, one thirtieth of a second.
    /// </summary>
    public const float MAX_FRAME_TIME = 0.033333335f; //1.0f / 30.0f;   // 30 fps e.g. 24 fps, 25 fps, 29.97 fps, 30fps(NTSC)
    public const float MIN_FRAME_TIME = 0.016666668f; // 1.0f / 60.0f;   // 60 fps e.g. 50 fps, 59.94 fps, 60fps

    /// <summary>
    /// Signature of the callbacks WaitForRequest invokes with the result and the caller's
    /// connection id.
    /// </summary>
    public delegate void DelegateWwwResult(FBResult _result, string _connectionId);

    private static Dictionary<float, float> sinus_ = new Dictionary<float, float>();
    private static Dictionary<float, float> cosinus_ = new Dictionary<float, float>();

    public static void Log(string _text)
    {
        Debug.Log(_text);
    }

    /// <summary>
    /// Returns the frame delta to use for simulation: zero while a zero time scale pauses the game,
    /// otherwise the given time capped at MAX_FRAME_TIME, so a 0.1 s hitch counts as about 0.0333
    /// s. Shorter times pass through unchanged.
    /// </summary>
    public static float GetFrameTime(float _time)
    {
        if (Time.timeScale == 0.0f)
        {
            return 0.0f;
        }

        if (_time > MAX_FRAME_TIME)
        {
            return MAX_FRAME_TIME;
        }

        return _time;
    }

    /// <summary>
    /// Returns true only when the object exists and its own active flag actually changed; a null
    /// object, or one already in the requested state, gives false.
    /// </summary>
    public static bool SetActive(GameObject _gameObject, bool _activate)
    {
        if (_gameObject == null)
        {
            return false;
        }

        if (_gameObject.activeSelf == _activate)
        {
            return false;
        }

        _gameObject.SetActive(_activate);

        return true;
    }

    /// <summary>
    /// Memoizes Mathf.Sin by exact float angle, so only exactly equal angles hit the cache; entries
    /// are never removed, so every distinct angle adds one.
    /// </summary>
    public static float Sin(float _angle)
    {
        if (sinus_.ContainsKey(_angle))
        {
            return sinus_[_angle];
        }

        float sin = Mathf.Sin(_angle);
        sinus_[_angle] = sin;

        return sin;
    }

    /// <summary>
    /// Uses the same cache scheme as Sin, with its own table.
    /// </summary>
    public static float Cos(float _angle)
    {
        if (cosinus_.ContainsKey(_angle))
        {
            return cosinus_[_angle];
        }

        float cos = Mathf.Cos(_angle);
        cosinus_[_angle] = cos;

        return cos;
    }

    /// <summary>
    /// Reads a server error of the form {"error": {"code": n}} and returns n; a missing or
    /// non-object "error", or an unparsable code, gives 0.
    /// </summary>
    public static int GetServerErrorCode(Dictionary<string, object> _dictionary)
    {
        {
            object errorObject = GetObjectFromDictionary(_dictionary, "error");
            if (errorObject != null)
            {
                Dictionary<string, object> error = errorObject as Dictionary<string, object>;
                if (error != null)
                {
                    return GetIntValueFromDictionary(error, "code");
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Every dictionary reader needs a non-null dictionary and key, since TryGetValue throws
    /// otherwise.
    /// </summary>
    public static System.Object GetObjectFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		System.Object objectValue = null;

		if (_dictionary.TryGetValue(_key, out objectValue))
		{
			return objectValue;
		}

		return null;
	}

    public static int GetIntValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
    {
        object objectValue = null;

        if (_dictionary.TryGetValue(_key, out objectValue))
        {
            int value = 0;
            // Concatenating with an empty string turns the value into text before parsing, so 42
            // and "42" both give 42; a null value becomes empty and gives 0, as does text like
            // "4.5".
            Int32.TryParse(string.Empty + objectValue, out value);
            return value;
        }

        return 0;
    }

    public static float GetFloatValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
    {
        System.Object objectValue = null;

        if (_dictionary.TryGetValue(_key, out objectValue))
        {
            float value = 0;
            // Float parsing follows the current culture's number format.
            float.TryParse(string.Empty + objectValue, out value);
            return value;
        }

        return 0;
    }

    public static bool GetVector2ValueFromDictionary(Dictionary<string, object> _dictionary, string _key, out Vector2 _vector)
    {
        // The out value starts at zero, so early false returns leave a zero vector; a failure on a
        // later element keeps the components already parsed.
        _vector = Vector2.zero;

        object objectValue = null;

        if (_dictionary.TryGetValue(_key, out objectValue))
        {
            List<object> vectorList = objectValue as List<object>;
            if (vectorList == null)
            {
                return false;
            }

            // Requires exactly two elements, e.g. [1, 2.5] yields (1, 2.5), while a three-element
            // list fails.
            if (vectorList.Count != 2)
            {
                return false;
            }

            if (!float.TryParse(string.Empty + vectorList[0], out _vector.x))
            {
                return false;
            }

            if (!float.TryParse(string.Empty + vectorList[1], out _vector.y))
            {
                return false;
            }

            return true;
        }

        return false;
    }

    public static bool GetVector3ValueFromDictionary(Dictionary<string, object> _dictionary, string _key, out Vector3 _vector)
    {
        _vector = Vector3.zero;

		System.Object objectValue = null;

		if (_dictionary.TryGetValue(_key, out objectValue))
        {
			List<object> vectorList = objectValue as List<object>;
			if (vectorList == null)
			{
				return false;
			}

			// The list must hold exactly three numbers, in x, y, z order.
			if (vectorList.Count != 3)
			{
				return false;
			}

			if (!float.TryParse(string.Empty + vectorList[0], out _vector.x))
			{
				return false;
			}

			if (!float.TryParse(string.Empty + vectorList[1], out _vector.y))
			{
				return false;
			}

			if (!float.TryParse(string.Empty + vectorList[2], out _vector.z))
			{
				return false;
			}

			return true;
        }

        return false;
    }

    public static bool GetVector4ValueFromDictionary(Dictionary<string, object> _dictionary, string _key, out Vector4 _vector)
    {
        // Vector3.zero converts implicitly to a Vector4 with w of 0, giving the all-zero vector.
        _vector = Vector3.zero;

        object objectValue = null;

        if (_dictionary.TryGetValue(_key, out objectValue))
        {
            List<object> vectorList = objectValue as List<object>;
            if (vectorList == null)
            {
                return false;
            }

            if (vectorList.Count != 4)
            {
                return false;
            }

            if (!float.TryParse(string.Empty + vectorList[0], out _vector.x))
            {
                return false;
            }

            if (!float.TryParse(string.Empty + vectorList[1], out _vector.y))
            {
                return false;
            }

            if (!float.TryParse(string.Empty + vectorList[2], out _vector.z))
            {
                return false;
            }

            if (!float.TryParse(string.Empty + vectorList[3], out _vector.w))
            {
                return false;
            }

            return true;
        }

        return false;
    }

    public static bool GetColorValueFromDictionary(Dictionary<string, object> _dictionary, string _key, out Color _color)
	{
		_color = Color.clear;

		System.Object objectValue = null;

		if (_dictionary.TryGetValue(_key, out objectValue))
		{
			List<object> vectorList = objectValue as List<object>;
			if (vectorList == null)
			{
				return false;
			}

			// Expects four numbers in r, g, b, a order, stored as given with no scaling or
			// clamping.
			if (vectorList.Count != 4)
			{
				return false;
			}

			if (!float.TryParse(string.Empty + vectorList[0], out _color.r))
			{
				return false;
			}

			if (!float.TryParse(string.Empty + vectorList[1], out _color.g))
			{
				return false;
			}

			if (!float.TryParse(string.Empty + vectorList[2], out _color.b))
			{
				return false;
			}

			if (!float.TryParse(string.Empty + vectorList[3], out _color.a))
			{
				return false;
			}

			return true;
		}

		return false;
	}

	public static long GetLongValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		System.Object objectValue = null;

		if (_dictionary.TryGetValue(_key, out objectValue))
		{
            long value = 0;
            long.TryParse(string.Empty + objectValue, out value);
            return value;
		}

		return 0;
	}

	public static bool GetBoolValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		System.Object objectValue = null;

		if (_dictionary.TryGetValue(_key, out objectValue))
		{
			bool value = false;
			// Boolean.TryParse accepts only "true" or "false" in any letter case, so a value of 1
			// gives false.
			Boolean.TryParse(string.Empty + objectValue, out value);
			return value;
		}

		return false;
	}

	public static string GetStringValueFromDictionary(Dictionary<string, object> _dictionary, string _key)
	{
		System.Object objectValue = null;

		if (_dictionary.TryGetValue(_key, out objectValue))
		{
			// A present key whose value is null gives an empty string, while a missing key gives
			// null.
			return string.Empty + objectValue;
		}

		return null;
	}

	public static string GetStringValueFromStringDictionary(Dictionary<string, string> _dictionary, string _key)
	{
		string value = null;

		if (_dictionary.TryGetValue(_key, out value))
		{
			return value;
		}

		return null;
	}

	public static int GetIntValueFromString(string _text)
	{
		int value = 0;

		Int32.TryParse(_text, out value);

		return value;
	}

    public static long GetLongValueFromString(string _text)
    {
        long value = 0;

        Int64.TryParse(_text, out value);

        return value;
    }

    public static float GetFloatValueFromString(string _text)
	{
		float value = 0;

		float.TryParse(_text, out value);

		return value;
	}

	public static char GetCharValueFromString(string _text)
	{
		char value = '@';

		// Char.TryParse succeeds only for a string of exactly one character; null, empty or longer
		// text gives '@'.
		if (!Char.TryParse(_text, out value))
		{
			value = '@';
		}

		return value;
	}

	public static IEnumerator WaitForRequest(WWW www, DelegateWwwResult _result, string _connectionId = null)
    {
        yield return www;

        // check for errors
        if (www.error != null)
        {
            // Handle error
            _result(new FBResult(null, www.error), _connectionId);
        }
        else
        {
            bool _isError = false;

            if (!string.IsNullOrEmpty(www.text))
            {
                Dictionary<string, object> _dictionary = JalvaBex.MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;

                if (_dictionary != null)
                {
                    object _error = QuaneRen.GetObjectFromDictionary(_dictionary, "error");

                    if (_error != null)
                    {
                        _result(new FBResult(null, www.text), _connectionId);
                        _isError = true;
                    } 
                }
            }

            // Success
            if (_isError != true)
            {
                _result(new FBResult(www), _connectionId);
            }
        }
    }

    public static string DeviceUniqueId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string DevicePlatformName()
    {
        return Application.platform.ToString();
    }

    public static string DeviceModel()
    {
        return SystemInfo.deviceModel;
    }

    public static string DeviceName()
    {
        return SystemInfo.deviceName;
    }

    public static string DeviceOs()
    {
        return SystemInfo.operatingSystem;
    }

    public static int DeviceTimeZone()
    {
        // Offset from UTC in seconds at the current moment, including daylight saving, e.g. UTC+2
        // gives 7200 and UTC-5 gives -18000.
        return (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalSeconds;
    }

    /// <summary>
    /// Capacity and maximum capacity are both 1024 characters, so appending past that throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    static StringBuilder helperStringBuilder_ = new StringBuilder(1024, 1024); //1KB

    public static string CreateString(int _integer1)
    {
        // Resetting Length reuses the buffer instead of allocating a new builder.
        helperStringBuilder_.Length = 0;

        helperStringBuilder_.Concat(_integer1);

        return helperStringBuilder_.ToString();
    }

    /// <summary>
    /// Formats an integer with _separator every three digits, building digits right to left:
    /// 1234567 with "," gives "1,234,567", -1234 gives "-1,234" and 0 gives "0".
    /// </summary>
    public static string CreateStringWithSeparator(int _integer1, string _separator)
    {
        helperStringBuilder_.Length = 0;

        int cnt = 0;
        bool negative = _integer1 < 0;

        while (true)
        {
            // Math.Abs of the remainder handles negatives, since -1234 % 10 is -4; the sign is
            // added once at the end.
            helperStringBuilder_.Insert(0, Math.Abs(_integer1 % 10).ToString());

            // Stops after the most significant digit, so no separator is placed in front of it.
            if (_integer1 > -10 && _integer1 < 10)
            {
                break;
            }

            _integer1 = _integer1 / 10;

            // cnt counts digits emitted after the first, so cnt % 3 == 2 falls after every third
            // digit from the right, and only when more digits follow.
            if (cnt % 3 == 2)
            {
                helperStringBuilder_.Insert(0, _separator);
            }

            cnt++;
        }

        if (negative)
        {
            helperStringBuilder_.Insert(0, "-");
        }

        return helperStringBuilder_.ToString();
    }

    public static string CreateString(string _text1, int _integer1)
    {
        helperStringBuilder_.Length = 0;

        helperStringBuilder_.Append(_text1);
        helperStringBuilder_.Concat(_integer1);

        return helperStringBuilder_.ToString();
    }

    public static string CreateString(int _integer1, string _text1)
    {
        helperStringBuilder_.Length = 0;

        helperStringBuilder_.Concat(_integer1);
        helperStringBuilder_.Append(_text1);

        return helperStringBuilder_.ToString();
    }

    /// <summary>
    /// Searches every loaded object of type T, including inactive ones and assets, and returns the
    /// first found or null; scanning all loaded objects makes it slow.
    /// </summary>
    public static T GetObjectOfTypeSlow<T>() where T : UnityEngine.Object
    {
        T[] listOfObjects = Resources.FindObjectsOfTypeAll(typeof(T)) as T[];
        if (listOfObjects.Length > 0)
        {
            return listOfObjects[0];
        }

        return null;
    }
}
