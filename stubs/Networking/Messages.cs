// Stand-in for UNet's messages: NetworkWriter/NetworkReader (real binary serialisation), MessageBase, NetworkMessage,
// MsgType, StringMessage, PlayerController, and NetworkTransport (the in-process transport needs no set-up).
using System.IO;

namespace UnityEngine.Networking
{
	public class NetworkWriter
	{
		private readonly BinaryWriter m_tWriter = new BinaryWriter(new MemoryStream());

		public void Write(short value) { m_tWriter.Write(value); }
		public void Write(int value) { m_tWriter.Write(value); }
		/// <summary>
		/// Strings carry BinaryWriter's 7-bit length prefix here, not UNet's two-byte length, so
		/// the bytes differ from UNet's; null goes out as an empty string.
		/// </summary>
		public void Write(string value) { m_tWriter.Write(value ?? ""); }

		public byte[] ToArray() { return ((MemoryStream)m_tWriter.BaseStream).ToArray(); }
	}

	public class NetworkReader
	{
		private readonly BinaryReader m_tReader;

		public NetworkReader(byte[] buffer) { m_tReader = new BinaryReader(new MemoryStream(buffer)); }

		public short ReadInt16() { return m_tReader.ReadInt16(); }
		public int ReadInt32() { return m_tReader.ReadInt32(); }
		public string ReadString() { return m_tReader.ReadString(); }
		public void SeekZero() { m_tReader.BaseStream.Position = 0; }
	}

	public abstract class MessageBase
	{
		public virtual void Deserialize(NetworkReader reader) { }
		public virtual void Serialize(NetworkWriter writer) { }

		internal NetworkReader ToReader()
		{
			NetworkWriter tWriter = new NetworkWriter();
			Serialize(tWriter);
			return new NetworkReader(tWriter.ToArray());
		}
	}

	public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

	public class NetworkMessage
	{
		public NetworkConnection conn;
		public NetworkReader reader;

		public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
		{
			TMsg tMessage = new TMsg();
			tMessage.Deserialize(reader);
			return tMessage;
		}
	}

	public class MsgType
	{
		public const short Highest = 47;
	}

	public class PlayerController
	{
		public short playerControllerId;
		public GameObject gameObject;
	}

	public static class NetworkTransport
	{
		public static void Init() { }
		public static void Shutdown() { }
	}
}

namespace UnityEngine.Networking.NetworkSystem
{
	public class StringMessage : MessageBase
	{
		public string value;

		public StringMessage() { }
		public StringMessage(string v) { value = v; }

		public override void Deserialize(NetworkReader reader) { value = reader.ReadString(); }
		public override void Serialize(NetworkWriter writer) { writer.Write(value); }
	}
}
