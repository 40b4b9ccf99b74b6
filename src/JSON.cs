/*
 * Wraps a string-keyed dictionary so Unity values can be stored in it, read back, and converted to
 * and from JSON text through MiniJSON.Json. Set maps each supported type to something the
 * serializer can write: vectors, colours and quaternions become ordered float lists, and nested
 * JSON objects become their inner dictionaries. Get reverses that mapping for the requested type
 * and converts numbers with Convert. Most failures are logged through Log and answered with
 * default or empty values rather than exceptions, so a wrong key or type shows up only in the
 * Unity console.
 */
namespace JalvaBex.MiniJSON {
	using System.Collections.Generic;

	using System;
	using UnityEngine;

	public class JSON {
		/// <summary>
		/// Backing store for every key. Nested objects are held as their own dictionaries and lists
		/// as List&lt;object&gt;, which is the shape Serialize receives and Get expects back.
		/// </summary>
		private Dictionary<string, object> dictionary;

		public JSON() {
			dictionary = new Dictionary<string, object>();
		}
		/// <summary>
		/// Reading serializes the current contents on every access. Writing replaces all of them.
		/// </summary>
		public string serialized {
			get {
				return MiniJSON.Json.Serialize( dictionary );
			}
			set {
				// Null or empty text is logged and leaves the current contents in place.
				if( string.IsNullOrEmpty( value ) ) {
					Log( "JSON set ERROR 1" );
				} else {
					dictionary =  ( Json.Deserialize( value ) ) as Dictionary<string, object>;
					// Text whose top level is not a JSON object, such as an array, fails the cast
					// above. The contents are then reset to empty rather than left null, so later
					// Get and Set calls still have a dictionary.
					if( dictionary == null ) {
						Log( "JSON set ERROR 2 value: " + value.ToString() );
						dictionary = new Dictionary<string, object>();
					}
				}
			}
		}
		public static void Log( string text ) {
			Debug.Log( text );
		}
		/// <summary>
		/// Dispatch is on the static type argument T, not on the runtime type of value, so a value
		/// passed as object reaches the unsupported branch and returns false. An existing entry
		/// under the same key is overwritten.
		/// </summary>
		public bool Set<T>( string key, T value ) {
			if( string.IsNullOrEmpty( key ) ) {
				return false;
			}

			Type valueType = typeof( T );
			if( valueType == typeof( int ) ) {
				dictionary[key] = value;
			} else if( valueType == typeof( long ) ) {
				dictionary[key] = value;
			} else if( valueType == typeof( float ) ) {
				dictionary[key] = value;
			} else if( valueType == typeof( bool ) ) {
				dictionary[key] = value;
			} else if( valueType == typeof( string ) ) {
				dictionary[key] = value;
			} else if( valueType == typeof( JSON ) ) {
				// The nested dictionary is stored by reference, so later changes made through the
				// passed JSON also appear here. A null JSON stores nothing, leaves any existing
				// entry as it was, and still returns true.
				JSON json = value as JSON;
				if( json != null ) {
					dictionary[key] = json.dictionary;
				}
			} else if( valueType == typeof( List<JSON> ) ) {
				List<JSON> jsonList = value as List<JSON>;
				if( jsonList != null ) {
					// Each element contributes its dictionary by reference, in list order.
					List<object> sourceData = new List<object>( jsonList.Count );
					foreach( object it in jsonList ) {
						JSON json = (JSON)it;
						sourceData.Add( json.dictionary );
					}
					dictionary[key] = sourceData;
				}
			} else if( valueType == typeof( UnityEngine.Vector3 ) ) {
				// Boxing to object first lets the generic value be unboxed to the concrete struct.
				// The vector is stored as [x, y, z], so (1, 2, 3) becomes the list 1, 2, 3, which
				// Get reads back by the same positions.
				Vector3 vector = (Vector3)( ( object )value );
				List<object> sourceData = new List<object>(3);
				sourceData.Add( vector.x );
				sourceData.Add( vector.y );
				sourceData.Add( vector.z );
				dictionary[key] = sourceData;
			} else if( valueType == typeof( UnityEngine.Color ) ) {
				Color color = (Color)( ( object )value );
				// The channel order r, g, b, a must match the order Get reads.
				List<object> sourceData = new List<object>(4);
				sourceData.Add( color.r );
				sourceData.Add( color.g );
				sourceData.Add( color.b );
				sourceData.Add( color.a );
				dictionary[key] = sourceData;
			} else if( valueType == typeof( UnityEngine.Quaternion ) ) {
				Quaternion quaternion = (Quaternion)( ( object )value );
				// The order x, y, z, w must match the order Get reads.
				List<object> sourceData = new List<object>(4);
				sourceData.Add( quaternion.x );
				sourceData.Add( quaternion.y );
				sourceData.Add( quaternion.z );
				sourceData.Add( quaternion.w );
				dictionary[key] = sourceData;
			} else {
				Log( "JSON Set ERROR. Not supported type " + typeof( T ) + " for key " + key );
				return false;
			}
			return true;
		}
		/// <summary>
		/// The key must not be null, since TryGetValue throws on a null key. A missing key and a
		/// stored null are treated alike: both are logged and answered with default(T).
		/// </summary>
		public T Get<T>( string key ) {
			object value = null;
			dictionary.TryGetValue( key, out value );
			if( value == null ) {
				Log( "JSON Get ERROR. Null for key " + key );
				return default(T);
			} else {
				Type valueType = typeof( T );
				// Numbers go through Convert, so whatever numeric type the stored value has is
				// converted to T. A value that cannot be converted, such as non-numeric text read
				// as int, throws instead of logging.
				if( valueType == typeof( int ) ) {
					return (T)( (object) Convert.ToInt32( value ) );
				} else if( valueType == typeof( long ) ) {
					return (T)( (object) Convert.ToInt64( value ) );
				} else if( valueType == typeof( float ) ) {
					return (T)( (object) Convert.ToSingle( value ) );
				} else if( valueType == typeof( bool ) ) {
					return (T)( (object) Convert.ToBoolean( value ) );
				} else if( valueType == typeof( string ) ) {
					return (T)( (object) Convert.ToString( value ) );
				} else if( valueType == typeof( JSON ) ) {
					// The returned wrapper shares the stored dictionary, so Set calls on it write
					// into this object. On wrong data an empty JSON is returned, never null.
					JSON json = new JSON();
					if( value is Dictionary<string, object> ) {
						json.dictionary = (Dictionary<string, object>)value;
					} else {
						Log( "JSON Get ERROR. Wrong data for type " + typeof( T ) + " for key " + key );
					}
					return (T)( (object) json );
				} else if( valueType == typeof( List<JSON> ) ) {
					if( value is List<object> ) {
						List<object> sourceData = (List<object>)value;
						List<JSON> jsonList = new List<JSON>( sourceData.Count );
						foreach( object it in sourceData ) {
							JSON json = new JSON();
							// An element that is not an object still yields an empty JSON in its
							// slot, so indexes line up with the source list.
							if( it is Dictionary<string, object> ) {
								json.dictionary = (Dictionary<string, object>)it;
							}
							jsonList.Add( json );
						}
						return (T)( (object) jsonList );
					} else {
						Log( "JSON Get ERROR. Wrong data for type " + typeof( T ) + " for key " + key );
					}
				} else if( valueType == typeof( UnityEngine.Vector3 ) ) {
					// The list must have exactly 3 entries. On wrong data the zero vector is
					// returned.
					Vector3 vector = new Vector3();
					if( value is List<object> ) {
						List<object> sourceData = (List<object>)value;
						if( sourceData.Count == 3 ) {
							vector.x = Convert.ToSingle( sourceData[0] );
							vector.y = Convert.ToSingle( sourceData[1] );
							vector.z = Convert.ToSingle( sourceData[2] );
						} else {
							Log( "JSON Get ERROR. 2 Wrong data for  type " + typeof( T ) + " for key " + key );
						}
					} else {
						Log( "JSON Get ERROR. 3 Wrong data for  type " + typeof( T ) + " for key " + key );
					}
					return (T)( (object) vector );
				} else if( valueType == typeof( UnityEngine.Color ) ) {
					// new Color() is all zeros including alpha, and that is what comes back on
					// wrong data.
					Color color = new Color();
					if( value is List<object> ) {
						List<object> sourceData = (List<object>)value;
						if( sourceData.Count == 4 ) {
							color.r = Convert.ToSingle( sourceData[0] );
							color.g = Convert.ToSingle( sourceData[1] );
							color.b = Convert.ToSingle( sourceData[2] );
							color.a = Convert.ToSingle( sourceData[3] );
						} else {
							Log( "JSON Get ERROR. 2 Wrong data for  type " + typeof( T ) + " for key " + key );
						}
					} else {
						Log( "JSON Get ERROR. 3 Wrong data for  type " + typeof( T ) + " for key " + key );
					}
					return (T)( (object) color );
				} else if( valueType == typeof( UnityEngine.Quaternion ) ) {
					// new Quaternion() is all zeros, not the identity rotation, and it is returned
					// on wrong data.
					Quaternion quaternion = new Quaternion();
					if( value is List<object> ) {
						List<object> sourceData = (List<object>)value;
						if( sourceData.Count == 4 ) {
							quaternion.x = Convert.ToSingle( sourceData[0] );
							quaternion.y = Convert.ToSingle( sourceData[1] );
							quaternion.z = Convert.ToSingle( sourceData[2] );
							quaternion.w = Convert.ToSingle( sourceData[3] );
						} else {
							Log( "JSON Get ERROR. 2 Wrong data for  type " + typeof( T ) + " for key " + key );
						}
					} else {
						Log( "JSON Get ERROR. 3 Wrong data for  type " + typeof( T ) + " for key " + key );
					}
					return (T)( (object) quaternion );
				} else {
					Log( "JSON Get ERROR. Not supported type " + typeof( T ) + " for key " + key );
				}
			}
			return default(T);
		}
		/// <summary>
		/// Gives the same text as reading serialized.
		/// </summary>
		public override string ToString() {
			return serialized;
		}
	}
}
