// Stands in for JsonFx.Json's static JsonReader/JsonWriter (outside code), handing on to Newtonsoft.Json. As JsonFx
// did: public fields and public read/write properties are the members, keyed by their C# names; enums are written
// by name and read by name or number; a member missing from the text, or a null for a plain value, keeps its value
// from the constructor.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	class PublicMemberResolver : DefaultContractResolver
	{
		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			List<MemberInfo> members = new List<MemberInfo>();
			foreach (FieldInfo fi in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public))
				members.Add(fi);
			foreach (PropertyInfo pi in objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
				if (pi.GetIndexParameters().Length == 0 && pi.GetGetMethod() != null && pi.GetSetMethod() != null)
					members.Add(pi);
			return members;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty prop = base.CreateProperty(member, memberSerialization);
			if (prop.PropertyType.IsValueType && Nullable.GetUnderlyingType(prop.PropertyType) == null)
				prop.NullValueHandling = NullValueHandling.Ignore;
			return prop;
		}
	}

	static class JsonFxSettings
	{
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings {
			ContractResolver = new PublicMemberResolver(),
			Converters = { new StringEnumConverter() },
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ReferenceLoopHandling = ReferenceLoopHandling.Error,
			DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
			FloatParseHandling = FloatParseHandling.Double,
		};
	}

	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
		}

		public static object Deserialize(string value, Type type)
		{
			return JsonConvert.DeserializeObject(value, type, JsonFxSettings.Settings);
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonFxSettings.Settings);
		}
	}
}
