using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace WWW_Crypto
{
	/// <summary>
	/// The save files' encryption: AES with the game's fixed key, written as URL-safe Base64 so a
	/// text can also be a file name. The same text always gives the same output.
	/// </summary>
	public static class Crypto
	{
		private static readonly byte[] chiave = SHA256.HashData(Encoding.UTF8.GetBytes("CalveNor.WWW_Crypto"));
		private static readonly byte[] iv = MD5.HashData(Encoding.UTF8.GetBytes("CalveNor.WWW_Crypto"));

		public static string Encrypt(string testo)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = chiave;
				byte[] criptati = aes.EncryptCbc(Encoding.UTF8.GetBytes(testo), iv);
				return Convert.ToBase64String(criptati).Replace('+', '-').Replace('/', '_');
			}
		}

		public static string Decrypt(string testoCriptato)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = chiave;
				byte[] criptati = Convert.FromBase64String(testoCriptato.Replace('-', '+').Replace('_', '/'));
				return Encoding.UTF8.GetString(aes.DecryptCbc(criptati, iv));
			}
		}
	}

	/// <summary>
	/// Textures saved as text: their PNG bytes in Base64.
	/// </summary>
	public static class WWW_Scripts
	{
		public static string PrendiStringaDaTexture(Texture2D texture)
		{
			return Convert.ToBase64String(texture.EncodeToPNG());
		}

		public static Texture2D PrendiTextureDaStringa(string stringa)
		{
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(Convert.FromBase64String(stringa));
			return texture;
		}
	}
}
