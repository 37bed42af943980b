using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace ParamObj
{
	/// <summary>
	/// The base of an object whose [PersistOnly] fields are saved to and loaded from an XML file.
	/// </summary>
	public class ParamObject
	{
		public void LoadObject(string FilePath)
		{
			// The first run has no file yet: the fields keep their values.
			if (!File.Exists(FilePath))
			{
				return;
			}

			List<FieldInfo> Fields = PersistedFields();
			Dictionary<string, object> Values;
			using (FileStream Stream = File.OpenRead(FilePath))
			{
				Values = (Dictionary<string, object>)CreateSerializer(Fields).ReadObject(Stream);
			}

			foreach (FieldInfo Field in Fields)
			{
				object Value;
				if (Values.TryGetValue(Field.Name, out Value))
				{
					Field.SetValue(this, Value);
				}
			}
		}

		public void SaveObject(string FilePath)
		{
			List<FieldInfo> Fields = PersistedFields();
			Dictionary<string, object> Values = new Dictionary<string, object>();

			foreach (FieldInfo Field in Fields)
			{
				// A field never set is not written, so that a later load keeps the field's own value.
				object Value = Field.GetValue(this);
				if (Value != null)
				{
					Values[Field.Name] = Value;
				}
			}

			using (FileStream Stream = File.Create(FilePath))
			{
				CreateSerializer(Fields).WriteObject(Stream, Values);
			}
		}

		// The [PersistOnly] fields of this class and of its bases.
		private List<FieldInfo> PersistedFields()
		{
			List<FieldInfo> Fields = new List<FieldInfo>();

			for (Type ClassType = GetType(); ClassType != null; ClassType = ClassType.BaseType)
			{
				foreach (FieldInfo Field in ClassType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Field.IsDefined(typeof(PersistOnlyAttribute), false))
					{
						Fields.Add(Field);
					}
				}
			}
			return Fields;
		}

		// The persisted fields' types are the known types of the serialized dictionary's values.
		private DataContractSerializer CreateSerializer(List<FieldInfo> Fields)
		{
			return new DataContractSerializer(typeof(Dictionary<string, object>), Fields.ConvertAll(Field => Field.FieldType));
		}
	}
}
