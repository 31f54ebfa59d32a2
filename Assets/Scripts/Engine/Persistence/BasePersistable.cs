/*
 * Maps an object's [Persisted] public properties to and from SimpleJson trees by reflection. The
 * constructor scans the runtime type once, building lookups of PersistedPropertyInfo and reading
 * an optional PersistableVersion tag. ToJson picks an encoding from each value's runtime type and
 * recurses into nested persistables, lists and dictionaries. FromJson walks the node's keys and
 * dispatches on the JSON node kind and the property's declared type. It assigns only non-null
 * results, so missing or unreadable data leaves current values in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Engine.Utils;
using UnityEngine;

namespace Assets.Scripts.Engine.Persistence
{
	public abstract class BasePersistable
	{
		#region Variables

		/// <summary>
		/// Field names of the objects that SerialiseDictionary writes and DeserialiseDictionary
		/// reads, one object per entry, e.g. [{"key":"a","value":"1"}].
		/// </summary>
		public const string	DICTIONARY_KEY_IDENTIFIER   = "key";
		public const string	DICTIONARY_VALUE_IDENTIFIER = "value";

		/// <summary>
		/// "Version" is skipped both as a property name and as a JSON key, because it carries the
		/// type's version tag.
		/// </summary>
		private readonly string[] reservedKeyNames    = { "Version" };
		/// <summary>
		/// Enum covers every enum type, because IsAssignableFrom accepts derived types.
		/// </summary>
		private readonly Type[]   validValueTypes     = { typeof(Int32), typeof(float), typeof(Double), typeof(bool), typeof(String), typeof(DateTime), typeof(Enum), typeof(Color) };
		/// <summary>
		/// Both lookups hold the same PersistedPropertyInfo objects and are kept in step. The first
		/// is keyed by C# property name and drives ToJson. The second is keyed by persisted name
		/// and drives FromJson.
		/// </summary>
		private			 Dictionary<string, PersistedPropertyInfo> persistedProperties;
		private			 Dictionary<string, PersistedPropertyInfo> persistedPropertiesByPersistedName;
		#endregion

		public BasePersistable() {
			persistedProperties = new Dictionary<string, PersistedPropertyInfo>();
			persistedPropertiesByPersistedName = new Dictionary<string, PersistedPropertyInfo>();
			var persistableType = GetType();
			var properties = persistableType.GetProperties();
			foreach (var property in properties) {
				// The attribute must sit on this exact declaration, since inherit is false.
				if (property.GetCustomAttributes(typeof(Persisted), inherit: false).Length > 0) {
					if (!reservedKeyNames.Contains(property.Name)) {
						var persistedPropertyInfo = new PersistedPropertyInfo(property);
						// A property hidden with new in a derived class appears twice. The more
						// derived one is kept in either arrival order, because an entry is
						// replaced only when the newcomer's declaring type is the same class or a
						// subclass.
						if (persistedProperties.ContainsKey(property.Name)) {
							var previousProperty = persistedProperties[property.Name];
							if (previousProperty.Property.DeclaringType.IsAssignableFrom(property.DeclaringType)) {
								persistedProperties[property.Name] = persistedPropertyInfo;
								persistedPropertiesByPersistedName.Remove(previousProperty.PersistedName);
								persistedPropertiesByPersistedName.Add(persistedPropertyInfo.PersistedName, persistedPropertyInfo);
							}
						}
						else {
							persistedProperties.Add(property.Name, persistedPropertyInfo);
							// Dictionary.Add throws when two properties share a persisted name, so
							// such a type fails at construction.
							persistedPropertiesByPersistedName.Add(persistedPropertyInfo.PersistedName, persistedPropertyInfo);
						}
					}
				}
			}
			var attributes = persistableType.GetCustomAttributes(true);
			var persistableVersionAttributes = attributes.OfType<PersistableVersion>().ToArray();
			// With no tag, or with more than one once inherited tags are counted, Version stays
			// null and FromJson does no version check.
			if (persistableVersionAttributes.Length == 1) {
				this.Version = persistableVersionAttributes[0].Version;
			}
		}

		#region Properties

		private string Version { get; set; }

		#endregion

		#region Serialisation

		public virtual SimpleJson.JsonClass ToJson(SimpleJson.JsonClass node = null) {
			node = node != null ? node : new SimpleJson.JsonClass();
			if (!String.IsNullOrEmpty(Version)) {
				node.Add("Version", Version);
			}
			foreach (var persistedProperty in persistedProperties.Values) {
				var property     = persistedProperty.Property;
				var propertyName = persistedProperty.PersistedName;
				var getter       = persistedProperty.Getter;
				var propertyVal  = getter.Invoke(this, null);
				// A null value writes no key, so on load the property keeps whatever its
				// constructor set.
				if (propertyVal != null) {
					var propertyType = propertyVal.GetType();
					// Color is tested first because it is also in validValueTypes. It is stored as
					// the text of ColourToInt, which DeserialiseValueType reverses with AsInt and
					// IntToColour.
					if (propertyType == typeof(Color)) {
						var colour = (Color) propertyVal;
						node[propertyName] = string.Empty + ColorUtils.ColourToInt(colour);
					}
					else if (validValueTypes.Any(x => (x.IsAssignableFrom(propertyType)))) {
						node[propertyName] = string.Empty + propertyVal;
					}
					else if (propertyVal is SimpleJson.JsonNode) {
						node.Add(propertyName, propertyVal as SimpleJson.JsonNode);
					}
					else if (propertyVal is BasePersistable) {
						var persistableVal = (BasePersistable) propertyVal;
						node[propertyName] = persistableVal.ToJson();
					}
					else if (propertyType.GetInterfaces().Any(ti => ti.IsGenericType && ti.GetGenericTypeDefinition() == typeof(IList<>))) {
						var collection = SerialiseList(node, propertyType, property);
						if (collection != null) {
							node.Add(propertyName, collection);
						}
					}
					else if (propertyType.GetInterfaces().Any(ti => ti.IsGenericType && ti.GetGenericTypeDefinition() == typeof(IDictionary<,>))) {
						var dictionaryValue = SerialiseDictionary(node, propertyType, property);
						if (dictionaryValue != null) {
							node.Add(propertyName, dictionaryValue);
						}
					}
				}
			}
			return node;
		}

		/// <summary>
		/// Only a type with exactly one generic argument, such as List&lt;T&gt;, is handled.
		/// Anything else returns null, and ToJson then writes no key.
		/// </summary>
		private SimpleJson.JsonArray SerialiseList(SimpleJson.JsonClass node, Type type, PropertyInfo property) {
			var genericArguments = type.GetGenericArguments();
			if (genericArguments.Length == 1) {
				var collectionType = genericArguments[0];
				var collection     = (IEnumerable) property.GetGetMethod().Invoke(this, null);
				var jsonList       = new SimpleJson.JsonArray();
				foreach (var element in collection) {
					var jsonNode = SerialiseCollectionElement(collectionType, element);
					jsonList.Add(jsonNode);
				}
				return jsonList;
			}
			return null;
		}

		/// <summary>
		/// Each key is reduced to its text. For example, a Dictionary&lt;int,bool&gt; holding
		/// 3→true gives [{"key":"3","value":"True"}].
		/// </summary>
		private SimpleJson.JsonArray SerialiseDictionary(SimpleJson.JsonClass node, Type type, PropertyInfo property) {
			var genericArguments = type.GetGenericArguments();
			if (genericArguments.Length == 2) {
				var dictionaryValueType = genericArguments[1];
				var dictionary          = (IDictionary) property.GetGetMethod().Invoke(this, null);
				var dictionaryNode      = new SimpleJson.JsonArray();
				foreach (var dictionaryKey in dictionary.Keys) {
					var dictionaryValue   = dictionary[dictionaryKey];
					var jsonDictionaryVal = SerialiseCollectionElement(dictionaryValueType, dictionaryValue);
					var jsonKeyValPair    = new SimpleJson.JsonClass();
					jsonKeyValPair[DICTIONARY_KEY_IDENTIFIER] = string.Empty + dictionaryKey;
					jsonKeyValPair[DICTIONARY_VALUE_IDENTIFIER] = jsonDictionaryVal;
					dictionaryNode.Add(jsonKeyValPair);
				}
				return dictionaryNode;
			}
			return null;
		}

		/// <summary>
		/// The element's runtime type must equal the declared element type exactly. A subclass in a
		/// List&lt;Base&gt;, or a boxed int in a List&lt;object&gt;, therefore yields null.
		/// </summary>
		private SimpleJson.JsonNode SerialiseCollectionElement(Type elementType, object element) {
			if (element != null) {
				var type = element.GetType();
				if (type == elementType) {
					if (typeof(BasePersistable).IsAssignableFrom(elementType)) {
						var persistableEle = (BasePersistable) element;
						return persistableEle.ToJson();
					}
					if (validValueTypes.Any(x => (x.IsAssignableFrom(elementType)))) {
						return new SimpleJson.JsonData(element.ToString());
					}
				}
			}
			return null;
		}

		#endregion

		#region Deserialisation

		public virtual void FromJson(SimpleJson.JsonClass node) {
			if (node != null) {
				// For a tagged type, a node whose "Version" is missing or differs is ignored as a
				// whole, and every property keeps its value. An untagged type accepts any node.
				if (!String.IsNullOrEmpty(Version)) {
					if (node.ContainsKey("Version")) {
						if (node["Version"].Value != Version) {
							return;
						}
					}
					else {
						return;
					}
				}
				foreach (var key in node.Keys) {
					var childNode = node[key];
					if (!reservedKeyNames.Contains(key)) {
						if (persistedPropertiesByPersistedName.ContainsKey(key)) {
							var persistedPropertyInfo = persistedPropertiesByPersistedName[key];
							var property              = persistedPropertyInfo.Property;
							var propertyType          = property.PropertyType;
							object deserialisedValue  = null;
							try {
								deserialisedValue = DeserialiseProperty(childNode, key, persistedPropertyInfo, propertyType);
							}
							catch (BasePersistableException ex) {
								throw ex;
							}
							catch (Exception) {
								throw new BasePersistableException(String.Format("Error Deserialising property [{0}]", property.Name), this.GetType());
							}
							if (deserialisedValue != null) {
								property.SetValue(this, deserialisedValue, null);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Dispatches on the JSON node kind first and then on the declared type. IDictionary is
		/// tested before IList, and an array that fits neither, and is not a JsonArray property,
		/// throws.
		/// </summary>
		private object DeserialiseProperty(SimpleJson.JsonNode childNode, string key, PersistedPropertyInfo persistedPropertyInfo, Type propertyType) {
			var property = persistedPropertyInfo.Property;
			if (childNode is SimpleJson.JsonArray) {
				if (typeof(IDictionary).IsAssignableFrom(propertyType)) {
					var dictionaryValue = DeserialiseDictionary(key, childNode, persistedPropertyInfo);
					return this.PerformSetOperation(persistedPropertyInfo, dictionaryValue);
				}
				if (typeof(IList).IsAssignableFrom(propertyType)) {
					return DeserialiseArray(key, childNode, propertyType);
				}
				if (propertyType == typeof(SimpleJson.JsonArray)) {
					return childNode.AsArray;
				}
				throw new BasePersistableException("Cannot deserialise a json array into a [" + propertyType.Name + "].only Dictionary and List are supported.", this.GetType());
			}
			else if (childNode is SimpleJson.JsonClass) {
				return DeserialiseObject(key, childNode, property, propertyType);
			}
			return DeserialiseValueType(key, childNode, property);
		}

		/// <summary>
		/// Performs the set operation defined by the attribute
		/// </summary>
		/// <returns>The set operation.</returns>
		/// <param name="persistedPropertyInfo">Persisted property info.</param>
		/// <param name="dictionary">The dictionary to be assigned.</param>
		private IDictionary PerformSetOperation(PersistedPropertyInfo persistedPropertyInfo, IDictionary dictionary) {
			// With no current dictionary, the loaded one is returned. Otherwise Union and
			// Intersection edit the current instance in place and return it, while any other
			// operator returns the loaded dictionary as a replacement.
			IDictionary existingValues = (IDictionary) persistedPropertyInfo.Property.GetGetMethod().Invoke(this, null);
			var assignedValue = dictionary;
			if (existingValues != null) {
				var attribute = persistedPropertyInfo.Attribute;
				switch (attribute.DictionarySetOperator) {
					// Current {a:1,b:2} merged with loaded {b:5,c:3} gives {a:1,b:2,c:3}.
					// Persistable values under shared keys were already updated in place by
					// DeserialiseDictionary.
					case Persisted.SetOperator.Union:
						foreach (var key in dictionary.Keys) {
							if (!existingValues.Contains(key)) {
								existingValues.Add(key, dictionary[key]);
							}
						}
						assignedValue = existingValues;
						break;
					case Persisted.SetOperator.Intersection:
						// Keys are collected first because removing entries while enumerating Keys
						// would invalidate the enumerator. The same example gives {b:5}.
						var keysToRemove = new List<object>();
						foreach (var key in existingValues.Keys) {
							if (!dictionary.Contains(key)) {
								keysToRemove.Add(key);
							}
						}
						foreach (var key in keysToRemove) {
							existingValues.Remove(key);
						}
						foreach (var key in dictionary.Keys) {
							if (existingValues.Contains(key)) {
								existingValues[key] = dictionary[key];
							}
						}
						assignedValue = existingValues;
						break;
				}
			}
			return assignedValue;
		}

		/// <summary>
		/// Always builds a new List&lt;T&gt;, with T taken from the declared type's first generic
		/// argument. The loaded list replaces the current one, and no set operator applies.
		/// </summary>
		private object DeserialiseArray(string key, SimpleJson.JsonNode childNode, Type propertyType) {
			if (propertyType.GetInterfaces().Any(ti => ti.IsGenericType && ti.GetGenericTypeDefinition() == typeof(IList<>))) {
				var valueType   = propertyType.GetGenericArguments()[0];
				var listType    = typeof(List<>).MakeGenericType(new Type[] { valueType });
				var newList     = (IList) listType.GetConstructor(Type.EmptyTypes).Invoke(null);
				var childArray  = childNode.AsArray;
				foreach (var listItem in childArray) {
					var value = InstanciateValue(valueType, listItem);
					if (value != null) {
						newList.Add(value);
					}
				}
				return newList;
			}
			return null;
		}

		/// <summary>
		/// Returns a new Dictionary&lt;K,V&gt;, with K and V taken from the declared type. The
		/// current dictionary, or an empty one when it is null, is used only to find persistable
		/// values that can be updated in place.
		/// </summary>
		private IDictionary DeserialiseDictionary(string key, SimpleJson.JsonNode childNode, PersistedPropertyInfo persistedPropertyInfo) {
			var property                  = persistedPropertyInfo.Property;
			var dictionary                = (IDictionary) property.GetGetMethod().Invoke(this, null);
			if (dictionary == null) {
				dictionary = new Dictionary<string, object>();
			}
			var dictionaryKeyType         = property.PropertyType.GetGenericArguments()[0];
			var dictionaryValueType       = property.PropertyType.GetGenericArguments()[1];
			var dictionaryType            = typeof(Dictionary<,>).MakeGenericType(new Type[] { dictionaryKeyType, dictionaryValueType });
			var dictionaryInstance        = (IDictionary) dictionaryType.GetConstructor(Type.EmptyTypes).Invoke(null);
			var childArray                = childNode.AsArray;
			foreach (var pairNode in childArray) {
				var dictionaryKey         = InstanciateValue(dictionaryKeyType, pairNode[DICTIONARY_KEY_IDENTIFIER]);
				var dictionaryValueObject = pairNode[DICTIONARY_VALUE_IDENTIFIER];
				object dictionaryElement = null;
				// Reusing the existing persistable keeps fields that the JSON omits.
				if (dictionary.Contains(dictionaryKey)) {
					if (typeof(BasePersistable).IsAssignableFrom(dictionaryValueType)) {
						dictionaryElement = dictionary[dictionaryKey];
						var persistableVal = (BasePersistable) dictionaryElement;
						persistableVal.FromJson(dictionaryValueObject.AsObject);
					}
					else {
						dictionaryElement = InstanciateValue(dictionaryValueType, dictionaryValueObject);
					}
				}
				else {
					dictionaryElement = InstanciateValue(dictionaryValueType, dictionaryValueObject);
				}
				// Null values are skipped. A key repeated in the JSON makes Add throw.
				if (dictionaryElement != null) {
					dictionaryInstance.Add(dictionaryKey, dictionaryElement);
				}
			}
			return dictionaryInstance;
		}

		/// <summary>
		/// Updates the current persistable in place when there is one. Otherwise it builds one
		/// through a parameterless constructor, and without such a constructor the property stays
		/// unchanged.
		/// </summary>
		private object DeserialiseObject(string key, SimpleJson.JsonNode childNode, PropertyInfo property, Type propertyType) {
			if (typeof(BasePersistable).IsAssignableFrom(propertyType)) {
				var persistableVal = property.GetGetMethod().Invoke(this, null) as BasePersistable;
				if (persistableVal != null) {
					persistableVal.FromJson(childNode.AsObject);
					return persistableVal;
				}
				else {
					var emptyConstructor = propertyType.GetConstructor(Type.EmptyTypes);
					if (emptyConstructor != null) {
						var persistableObject = emptyConstructor.Invoke(null) as BasePersistable;
						persistableObject.FromJson(childNode.AsObject);
						return persistableObject;
					}
				}
			}
			else if (typeof(SimpleJson.JsonNode).IsAssignableFrom(propertyType) && propertyType.IsInstanceOfType(childNode)) {
				return childNode;
			}
			return null;
		}

		/// <summary>
		/// A bad DateTime or enum string throws up to FromJson. A Convert.ChangeType failure gives
		/// null instead: "12" fills an int with 12, but "abc" leaves it unchanged.
		/// </summary>
		private object DeserialiseValueType(string key, SimpleJson.JsonNode childNode, PropertyInfo property) {
			if (property.PropertyType == typeof(DateTime)) {
				return DateTime.Parse(childNode.Value);
			}
			if (property.PropertyType == typeof(Color)) {
				return ColorUtils.IntToColour(childNode.AsInt);
			}
			if (typeof(Enum).IsAssignableFrom(property.PropertyType)) {
				object result = null;
				EngineUtils.ParseEnum((string) childNode, ref result, property.PropertyType);
				return result;
			}
			try {
				return Convert.ChangeType(childNode.Value, property.PropertyType);
			}
			catch {
			}
			return null;
		}

		/// <summary>
		/// Returns null for unlisted types such as Color, and also for a persistable without a
		/// parameterless constructor, so those collection elements are dropped. A persistable whose
		/// node is not a JSON object makes the cast throw.
		/// </summary>
		private object InstanciateValue(Type type, SimpleJson.JsonNode node) {
			if (type.IsSubclassOf(typeof(BasePersistable))) {
				var constructor = type.GetConstructor(Type.EmptyTypes);
				if (constructor != null) {
					var newObject = (BasePersistable) constructor.Invoke(null);
					newObject.FromJson((SimpleJson.JsonClass) node);
					return newObject;
				}
			}
			else if (type == typeof(Int32)) {
				return node.AsInt;
			}
			else if (type == typeof(String)) {
				return node.Value;
			}
			else if (type == typeof(float)) {
				return node.AsFloat;
			}
			else if (type == typeof(bool)) {
				return node.AsBool;
			}
			else if (type == typeof(Double)) {
				return node.AsDouble;
			}
			else if (type == typeof(DateTime)) {
				return DateTime.Parse(node.Value);
			}
			else if (typeof(Enum).IsAssignableFrom(type)) {
				object result = null;
				EngineUtils.ParseEnum(node.Value, ref result, type);
				return result;
			}
			return null;
		}

		#endregion
	}
}
