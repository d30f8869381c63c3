/*
 * Fills an existing object from a Json.NET JObject and reports which exact types it handles.
 */
using System;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface IConvertsJObject
	{
		void ReadFromJObject(Object obj, Newtonsoft.Json.Linq.JObject jObj, Newtonsoft.Json.JsonSerializer serializer);
		bool IsExactConverterMatchFor(Type typ);
	}
}
