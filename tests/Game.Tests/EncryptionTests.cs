/*
 * Encrypts a JSON login body with a 16-byte key from hex and a random 16-byte IV, and checks three
 * things: the output is changed, it is a whole number of 16-byte blocks, and it decrypts to the
 * same JSON.
 */
using System.Text;
using DavinciConnector;
using Newtonsoft.Json.Linq;
using Xunit;

public class EncryptionTests
{
	[Fact]
	public void RequestBodyEncryptedWithHexKeyDecryptsToSameJson()
	{
		byte[] key = Encryption.StringToByteArray("00112233445566778899AABBCCDDEEFF");
		byte[] iv = Encryption.SecuredRandom(16);
		string json = "{\"username\":\"anna\",\"password\":\"" + Encryption.Encode("secret") + "\"}";

		byte[] body = Encryption.Encrypt(Encoding.UTF8.GetBytes(json), key, iv);

		Assert.NotEqual(Encoding.UTF8.GetBytes(json), body);
		Assert.Equal(0, body.Length % 16);
		string back = Encoding.UTF8.GetString(Encryption.Decrypt(body, key, iv));
		Assert.True(JToken.DeepEquals(JObject.Parse(json), JObject.Parse(back)));
	}
}
