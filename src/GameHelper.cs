/*
 * Static helpers: random vectors, strings and enum values drawn from one shared Random, money and
 * text formatting, MD5 and Base64 conversion, and placeholder substitution from player and clock
 * state. It also has exception logging appended to a file, and XML save and load of objects with a
 * fallback value.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using GTA;
using GTA.Native;
using GTA.Math;
using System.Xml.Serialization;
using System.IO;

namespace valsatro
{
	class GameHelper
	{
		/// <summary>
		/// Shared by every random helper in this class.
		/// </summary>
		public static Random rand = new Random();
		/// <summary>
		/// Serialises the file appends in LogError.
		/// </summary>
		static readonly object logLock = new object();

		public static Vector3 GetRandomVector3(float scale)
		{
			// Each component is Next(-1000,1000)/1000, in the range [-1, 0.999], then scaled; for
			// example, 500 with scale 10 gives 5.
			return new Vector3((rand.Next(-1000, 1000) / 1000f), rand.Next(-1000, 1000) / 1000f, rand.Next(-1000, 1000) / 1000f) * scale;
		}

		public static Vector2 GetRandomVector2(float scale)
		{
			return new Vector2((rand.Next(-1000, 1000) / 1000f), rand.Next(-1000, 1000) / 1000f) * scale;
		}

		public static Vector3 GetRandomVector3()
		{
			return GetRandomVector3(1f);
		}

		/// <summary>
		/// 0 gives "FREE" and 1500 gives "$1500"; there are no thousands separators, and -5 gives
		/// "$-5".
		/// </summary>
		public static string IntToMoneyString(int c)
		{
			if (c == 0) return "FREE";
			else return "$" + c;
		}

		public static string GenerateMD5fromString(string s)
		{
			var md5 = MD5.Create();
			// Encoding.Default is the machine's ANSI code page, so non-ASCII input can hash
			// differently across locales; the result is 32 lowercase hex digits.
			return BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(s))).Replace("-", "").ToLower();
		}

		public static Vector2 GetRandomVector2()
		{
			return GetRandomVector2(1f);
		}

		public static string Base64Encode(string plainText)
		{
			var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
			return System.Convert.ToBase64String(plainTextBytes);
		}

		public static string Base64Decode(string base64EncodedData)
		{
			var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
			return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
		}

		public static string MetaAddString(string s)
		{
			string[] CharacterNames = new string[] { "Michael", "Franklin", "Trevor", "Friend" };

			string timeofdayword = "Morning";
			// Hours 0-3 and 18-23 give Evening, 4-11 give Morning, and 12-17 give Afternoon.
			if (World.CurrentDayTime.Hours < 4) timeofdayword = "Evening";
			else if (World.CurrentDayTime.Hours < 12) timeofdayword = "Morning";
			else if (World.CurrentDayTime.Hours < 18) timeofdayword = "Afternoon";
			else timeofdayword = "Evening";

			// The player type must be 0 to 3 to index the names. ~TIME_OF_DAY~ doesn't match
			// inside ~TIME_OF_DAY_LOWER~, so the order of the replacements doesn't matter.
			return s.Replace("~PLAYER_USERNAME~", GTA.Game.Player.Name).Replace("~PLAYER_CHARACTER_NAME~", CharacterNames[(int)LORLAVONative.GetCurrentPlayerType()]).Replace("~TIME_OF_DAY~", timeofdayword).Replace("~TIME_OF_DAY_LOWER~", timeofdayword.ToLower());
		}

		public static void LogError(Exception ex, string extraMessage = "")
		{
			var message = new StringBuilder();

			message.AppendLine("----- Begin Exception -----");
			message.AppendLine("Time: " + DateTime.Now.ToString());
			message.AppendLine("Message: " + ex.Message);
			message.AppendLine("Extra Message: " + extraMessage);
			message.AppendLine("Exception Dump:");

			message.AppendLine();
			message.AppendLine(ex.ToString());

			message.AppendLine("------ End Exception ------");
			message.AppendLine();
			message.AppendLine();

			// Relative path, so the log lands in the process working directory; entries are
			// appended, never rotated, one caller at a time (request threads fail together).
			lock (logLock)
			{
				File.AppendAllText("SPG.log", message.ToString());
			}
		}

		public static string GetRandomChars(int length)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			// Each of the length characters is drawn on its own from 36 uppercase letters and
			// digits; a length of 0 gives "".
			return new string(Enumerable.Repeat(chars, length).Select(s => s[rand.Next(s.Length)]).ToArray());
		}

		public static T GetRandomEnum<T>()
		{
			Array V = Enum.GetValues(typeof(T));
			return (T)V.GetValue(rand.Next(V.Length));
		}

		/// <summary>
		/// The input must be non-empty because arr[0] is read. "big_red_car" becomes "Big Red Car";
		/// letters not after a space keep their case.
		/// </summary>
		public static string CapitalizeText(string param)
		{
			var arr = param.Replace('_', ' ').ToCharArray();
			arr[0] = arr[0].ToString().ToUpper()[0];
			for (int i = 1; i < arr.Length; i++)
			{
				if (arr[i - 1] == ' ')
				{
					arr[i] = arr[i].ToString().ToUpper()[0];
				}
			}
			return new string(arr);
		}

		/// <summary>
		/// Inserts a space before each uppercase letter after the first character: "GarageSlot"
		/// becomes "Garage Slot" and "ABC" becomes "A B C".
		/// </summary>
		public static string SpaceAfterCaps(string param)
		{
			string newstring = "";
			for (int i = 0; i < param.Length; i++)
			{
				newstring += param[i];
				if (i < param.Length - 1 && char.IsUpper(param[i + 1])) newstring += " ";
			}
			return newstring;
		}

		public static void SaveClassToFile<T>(T obj, string path)
		{
			try
			{
				string directoryname = Path.GetDirectoryName(path);
				// A bare file name gives an empty directory name, so no directory is created.
				if (directoryname != "" && !Directory.Exists(directoryname))
					Directory.CreateDirectory(directoryname);

				XmlSerializer serializer = new XmlSerializer(typeof(T));
				// FileMode.Create truncates an existing file; if serialization throws, the file may
				// be partial, and the stream is closed all the same.
				using (FileStream output = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
				{
					serializer.Serialize(output, obj);
				}
			}
			catch(Exception x)
			{
				// Failures are shown in game rather than thrown, so callers can't tell that a save
				// failed.
				UI.Notify("Could not save class. " + x.Message);
			}
		}

		/// <summary>
		/// A missing file with saveOnFallback writes the fallback to disk silently. A file that
		/// fails to parse returns the fallback without overwriting the file, and notifications
		/// appear only when saveOnFallback is false.
		/// </summary>
		public static T LoadClassFromFile<T>(string path, T fallback, bool saveOnFallback = false)
		{
			if(File.Exists(path))
			{
				XmlSerializer deserializer = new XmlSerializer(typeof(T));
				FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
				T obj;
				try
				{
					obj = (T)deserializer.Deserialize(stream);
				}
				catch(Exception x)
				{
					if(!saveOnFallback) UI.Notify("Couldn't load file: " + x.Message);
					obj = fallback;
				}
				stream.Close();
				return obj;
			}
			else
			{
				if(!saveOnFallback) UI.Notify("Couldn't load file: " + path + "doesn't exist");
				if (saveOnFallback) GameHelper.SaveClassToFile(fallback, path);
				return fallback;
			}
		}
	}

}
