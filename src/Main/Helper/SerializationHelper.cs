/*
 * Writes an ISerializable object to a binary file as its type name, a member count and name/value
 * string pairs. It reads the file back by resolving that type in this assembly and calling its
 * (SerializationInfo, StreamingContext) constructor. Every value is stored as an invariant-culture
 * string, so the deserializing constructor receives strings and depends on FormatterConverter
 * getters such as GetBoolean to turn "True" back into true.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.IO;
using System.Runtime.Serialization;

namespace StarCoder.Main.Helper {
	public class SerializationHelper {

		#region Serialize/Deserialize

		public static bool SerializeObject(string filename, ISerializable objectToSerialize) {
			Stream stream = null;
			try {
				// FileMode.Create truncates an existing file. Only an IOException turns into a
				// false result; other exceptions propagate after the finally block runs.
				stream = File.Open(filename, FileMode.Create);
				SerializationInfo info = new SerializationInfo(objectToSerialize.GetType(), new FormatterConverter());
				objectToSerialize.GetObjectData(info, new StreamingContext(StreamingContextStates.File));
				// leaveOpen is true, so the writer does not close the stream; the finally block
				// closes it.
				using(BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true)) {
					writer.Write(objectToSerialize.GetType().FullName);
					writer.Write(info.MemberCount);
					foreach(SerializationEntry entry in info) {
						writer.Write(entry.Name);
						// A null member value is written as an empty string.
						writer.Write(Convert.ToString(entry.Value, CultureInfo.InvariantCulture) ?? "");
					}
				}
				return true;
			} catch(IOException) {
				return false;
			} finally {
				try { if(stream != null) stream.Close(); } catch { }
			}
		}

		public static ISerializable DeserializeObject(string filename) {
			Stream stream = null;
			try {
				stream = File.Open(filename, FileMode.Open);
				using(BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true)) {
					// throwOnError is true, so an unknown type name throws instead of yielding
					// null, and only types from this assembly resolve.
					Type type = typeof(SerializationHelper).Assembly.GetType(reader.ReadString(), true);
					if(!typeof(ISerializable).IsAssignableFrom(type)) {
						throw new SerializationException("Unexpected type: " + type.FullName);
					}
					SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
					int memberCount = reader.ReadInt32();
					for(int i = 0; i < memberCount; i++) {
						info.AddValue(reader.ReadString(), reader.ReadString());
					}
					// NonPublic is included so that non-public deserializing constructors are
					// found as well.
					return (ISerializable) Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
						new object[] { info, new StreamingContext(StreamingContextStates.File) }, CultureInfo.InvariantCulture);
				}
			} catch(Exception e) {
				throw e;
			} finally {
				try { if(stream != null) stream.Close(); } catch { }
			}
		}

		#endregion
	}
}
