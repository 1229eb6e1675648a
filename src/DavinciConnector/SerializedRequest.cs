/*
 * Encrypted form of a request built by Davinci.SerializeRequest, holding the plain JSON Body as
 * well as the encrypted body with its key and salt.
 */
namespace DavinciConnector
{
	internal class SerializedRequest
	{
		public SerializedRequest ()
		{
		}
		
		internal string URI {
			get;
			set;
		}
		internal string Description {
			get;
			set;
		}
		
		internal bool Persisted {
			get;
			set;
		}
		
		internal byte[] EncryptionKey {
			get;
			set;
		}
		
		internal byte[] EncryptionSalt {
			get;
			set;
		}
		
		internal byte[] EncryptedBody {
			get;
			set;
		}
		
		internal string Body {
			get;
			set;
		}

		public override string ToString ()
		{
			// Prints the URI, salt and encrypted body in hex; the key and plain body are left out.
			return "command->" + URI 
				+ ", salt->" +  Encryption.ByteArrayToHexString (EncryptionSalt)
					+ ", body->" + Encryption.ByteArrayToHexString (EncryptedBody);
		}
	}
}
