/*
 * Saves and loads a SaveData object as a binary-serialized file, at currentFilePath unless another
 * path is given. Both directions use VersionDeserializationBinder, which looks up each serialized
 * type name in the running assembly rather than the assembly recorded in the stream. Load never
 * throws: any failure returns a new SaveData with error set.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveLoad {
	public static string currentFilePath = "ZRacerSaveData.dta";

	//Save the data
	public static void Save(SaveData data) {
		Save(currentFilePath, data);
	}
	
	public static void Save(string filePath, SaveData data) {
		// FileMode.Create overwrites any existing file at this path.
		Stream stream = File.Open(filePath, FileMode.Create);
		var formatter = new BinaryFormatter();
		
		formatter.Binder = new VersionDeserializationBinder();
		formatter.Serialize(stream, data);
		stream.Close();
	}
	
	//Load the data
	public static SaveData Load() {
		return Load(currentFilePath);
	}
	
	public static SaveData Load(string filePath) {
		try {
			SaveData data = new SaveData();
			Stream stream = File.Open(filePath, FileMode.Open);
			var formatter = new BinaryFormatter();
			
			formatter.Binder = new VersionDeserializationBinder();
			data = (SaveData)formatter.Deserialize(stream);
			stream.Close();
			return data;
		} catch {
			// Any exception ends up here, such as a missing file or unreadable data.
			SaveData data = new SaveData();
			data.error = true;
			return data;
		}
	}
}

public sealed class VersionDeserializationBinder : SerializationBinder 
{ 
    public override Type BindToType( string assemblyName, string typeName )
    { 
        if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ) 
        { 
            Type typeToDeserialize = null; 

            // The assembly full name includes its version, so this lets data written by another
            // build still resolve to the current types.
            assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName; 

            // The following line of code returns the type. 
            typeToDeserialize = Type.GetType( String.Format( "{0}, {1}", typeName, assemblyName) );
            return typeToDeserialize;
        }
        // Returning null leaves type resolution to the formatter's default behaviour.
        return null;
    }
}
