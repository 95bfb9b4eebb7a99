/*
 * Keeps four user settings in a plain-text config file, one integer per line: a version stamp, BGM
 * volume, SE volume and controller choice. Load must run before the properties are read elsewhere.
 * Any failure, including a stamp below CompatibleVersion, rewrites the file from the current
 * in-memory values.
 */
using System;
using System.Linq;
using System.IO;

namespace FairyScroll.GUI
{
    internal static class ConfigData
    {
		private const int CompatibleVersion = 3356;

        public static void Load()
        {
            try
            {
                using (var stream = new StreamReader(Consts.ConfigFileName))
                {
					int n;
					// A missing or unparsable line leaves n at 0, which fails the version check
					// and sends control to the catch.
					int.TryParse(stream.ReadLine(),out n);

					if (n < CompatibleVersion) throw new InvalidDataException();
                
                    int.TryParse(stream.ReadLine(), out n);
                    VolumeBGM = n;

                    int.TryParse(stream.ReadLine(), out n);
                    VolumeSE = n;

					int.TryParse(stream.ReadLine(), out n);
					Controller = n;
                }
            }
            catch
            {
                Save();
            }
        }

		public static void Save()
		{
			try
			{
				using (var stream = new StreamWriter(Consts.ConfigFileName))
				{
					// Only the last part of the file version is written as the stamp, so a version
					// of 1.0.0.3400 stores 3400.
					stream.WriteLine(Consts.Version.LastOrDefault());
					stream.WriteLine(VolumeBGM);
					stream.WriteLine(VolumeSE);
					stream.WriteLine(Controller);
				}
			}
			catch
			{
			}
		}

		public static int VolumeBGM { get; set; } = 100;
		public static int VolumeSE { get; set; } = 100;

		public static int Controller { get; set; } = 0;
	}
}
