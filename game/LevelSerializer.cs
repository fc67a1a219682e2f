using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Save files: a LevelData written by BinaryFormatter. An object kept inside another's
/// SerializationInfo through SerializeObject is stored as its own bytes, so a reader can tell it
/// from the object itself by the entry's type.
/// </summary>
public static class LevelSerializer
{
	public static void Save(LevelData data, string path)
	{
		string dir = Path.GetDirectoryName(path);
		if(!string.IsNullOrEmpty(dir))
			Directory.CreateDirectory(dir);
		using(FileStream stream = File.Create(path))
		{
			new BinaryFormatter().Serialize(stream, data);
		}
	}

	public static LevelData Load(string path)
	{
		using(FileStream stream = File.OpenRead(path))
		{
			return (LevelData)new BinaryFormatter().Deserialize(stream);
		}
	}

	public static void SerializeObject(SerializationInfo info, StreamingContext context, object obj, string name)
	{
		using(MemoryStream stream = new MemoryStream())
		{
			new BinaryFormatter(null, context).Serialize(stream, obj);
			info.AddValue(name, stream.ToArray());
		}
	}

	public static T DeserializeObject<T>(SerializationInfo info, StreamingContext context, string name)
	{
		byte[] bytes = (byte[])info.GetValue(name, typeof(byte[]));
		using(MemoryStream stream = new MemoryStream(bytes))
		{
			return (T)new BinaryFormatter(null, context).Deserialize(stream);
		}
	}
}
