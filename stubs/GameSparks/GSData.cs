// Stand-in for the GameSparks SDK's data bags (GSData, GSRequestData): a string-keyed dictionary
// with typed getters that give null for a missing key, written as JSON through Facebook.MiniJSON.
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace GameSparks.Core
{
	public class GSData
	{
		readonly IDictionary<string, object> data;

		public GSData() : this(new Dictionary<string, object>())
		{
		}

		public GSData(IDictionary<string, object> data)
		{
			this.data = data;
		}

		public IDictionary<string, object> BaseData { get { return data; } }

		public string JSON { get { return Json.Serialize(data); } }

		public override string ToString() { return JSON; }

		public bool ContainsKey(string key) { return data.ContainsKey(key); }

		object Get(string key)
		{
			object value;
			data.TryGetValue(key, out value);
			return value;
		}

		public string GetString(string key) { return Get(key) as string; }

		public int? GetInt(string key)
		{
			object value = Get(key);
			return value == null ? (int?)null : Convert.ToInt32(value);
		}

		public long? GetLong(string key)
		{
			object value = Get(key);
			return value == null ? (long?)null : Convert.ToInt64(value);
		}

		public float? GetFloat(string key)
		{
			object value = Get(key);
			return value == null ? (float?)null : Convert.ToSingle(value);
		}

		public bool? GetBoolean(string key) { return Get(key) as bool?; }

		public GSData GetGSData(string key)
		{
			IDictionary<string, object> value = Get(key) as IDictionary<string, object>;
			return value == null ? null : new GSData(value);
		}

		public List<GSData> GetGSDataList(string key)
		{
			IList list = Get(key) as IList;
			if (list == null) return null;
			List<GSData> result = new List<GSData>();
			foreach (object item in list) result.Add(new GSData((IDictionary<string, object>)item));
			return result;
		}

		public List<string> GetStringList(string key)
		{
			IList list = Get(key) as IList;
			if (list == null) return null;
			List<string> result = new List<string>();
			foreach (object item in list) result.Add(item as string);
			return result;
		}

		public List<int> GetIntList(string key)
		{
			IList list = Get(key) as IList;
			if (list == null) return null;
			List<int> result = new List<int>();
			foreach (object item in list) result.Add(Convert.ToInt32(item));
			return result;
		}
	}

	public class GSRequestData : GSData
	{
		public GSRequestData()
		{
		}

		public GSRequestData(IDictionary<string, object> data) : base(data)
		{
		}
	}
}
