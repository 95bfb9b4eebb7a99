/*
 * Keeps the best score for each stage in fs<id>.sav as 32-bit integers with every byte XORed with
 * 0xff: a count first, then one score per stage. The stage count comes from the Data keys starting
 * with "Stage". Load must run before GetScore, Save or UpdateScore, because it creates the array.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace FairyScroll.GUI
{
	class SaveData
	{
		public int SaveID { get; private set; }

		private int Count;
		private int[] Scores;

		public void Load(int id)
		{
			Count = Resources.Data.Count(kvp => kvp.Key.StartsWith("Stage"));
			SaveID = id;
			string fileName = $"fs{id:D1}.sav";

			try
			{
				var file = File.ReadAllBytes(fileName);
				for (int i = 0; i < file.Length; ++i)
				{
					file[i] ^= 0xff;
				}
				Scores = new int[Count];
				for (int i = 0; i < Count; i++)
				{
					// The stored count is skipped, and scores are read from byte 4 onward, one
					// every 4 bytes.
					Scores[i] = BitConverter.ToInt32(file, (i + 1) * 4);
				}
			}
			catch (Exception e)
			{
				Scores = new int[Count];
				// Only a missing or short file is rewritten; another read error keeps the file.
				if (e is FileNotFoundException || e is ArgumentException) Save();
			}
		}

		public void Save()
		{
			byte[] temp = new byte[(Count + 1) * 4];

			var l = BitConverter.GetBytes(Count);
			int p = 0;
			for (int i = 0; i < l.Length; i++)
			{
				temp[p++] = (byte) (l[i] ^ 0xff);
			}

			for (int k = 0; k < Count; k++)
			{
				l = BitConverter.GetBytes(Scores[k]);
				for (int i = 0; i < l.Length; i++)
				{
					temp[p++] = (byte)(l[i] ^ 0xff);
				}
			}

			try
			{
				File.WriteAllBytes($"fs{SaveID:D1}.sav", temp);
			}catch{}
		}

		public int GetScore(int stageId)
		{
			return Scores[stageId];
		}

		public bool UpdateScore(int stageId, int score)
		{
			// A higher stage id grows the array, and a tie still counts as a new best.
			if (stageId >= Count)
			{
				Count = stageId + 1;
				Array.Resize(ref Scores, Count);
			}

			if(Scores[stageId] <= score)
			{
				Scores[stageId] = score;
				return true;
			}
			return false;
		}
	}
}
