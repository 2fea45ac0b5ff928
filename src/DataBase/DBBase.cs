using System.Collections;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace DataBase
{
    /// <summary>
    /// Base of every Config* table row. Rows are read from Config/&lt;Table&gt;.json (an object keyed
    /// by id) straight into their fields, most of which are protected, so the JSON keys are the field
    /// names and every instance field of a row class takes part. Properties are not read, so a key
    /// such as "name" fills the field and never the Name property with its default fallback.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class DBBase
    {
        /// <summary>
        /// In a mod's table, the id of the row this row starts from (int.MaxValue: none); see
        /// Workshop.AddItemToConfig. Row classes declare their own copy, which the merge reads.
        /// </summary>
        public int BaseDataID = int.MaxValue;

        /// <summary>
        /// Json.NET makes field-serialized objects without running their constructor, which would
        /// leave a field that a row omits at 0 instead of its "unset" marker; with these settings
        /// the rows are made with their constructor, so an omitted field reads as the default.
        /// </summary>
        public static JsonSerializerSettings JsonSettings()
        {
            return new JsonSerializerSettings { ContractResolver = new TableResolver() };
        }

        private class TableResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override Newtonsoft.Json.Serialization.JsonObjectContract CreateObjectContract(System.Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (typeof(DBBase).IsAssignableFrom(objectType) && objectType.GetConstructor(System.Type.EmptyTypes) != null)
                {
                    contract.DefaultCreator = () => System.Activator.CreateInstance(objectType);
                }
                return contract;
            }
        }

        /// <summary>Writes a message to the console, as MonoBehaviour.print does.</summary>
        public static void print(object message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Text of a list field for the rows' ToString: "[1, 2, 3]", or "null" for an unset list.
        /// </summary>
        public static string listDesc(IEnumerable list)
        {
            if (list == null)
            {
                return "null";
            }
            StringBuilder sb = new StringBuilder("[");
            bool first = true;
            foreach (object item in list)
            {
                if (!first)
                {
                    sb.Append(", ");
                }
                sb.Append(item);
                first = false;
            }
            sb.Append("]");
            return sb.ToString();
        }
    }
}
