/*
 * Holds fixed values shared across the GUI: the config file name, timing values, screen size and
 * its layout basis, text colors, the stick threshold, and the running assembly's file version
 * split into integers. ScreenBasis divides the 1280×720 screen into a 16×9 grid of 80-pixel cells,
 * and RatioVector uses it to turn grid coordinates into pixels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FairyScroll.GUI
{
    internal static class Consts
    {
        public static string ConfigFileName { get; } = "fs.cfg";

        public static float FadeDuration { get; } = 1.0f;

        public static int DialogDuration { get; } = 30;

        public static asd.Vector2DI ScreenSizeI { get; } = new asd.Vector2DI(1280, 720);

        public static asd.Vector2DF ScreenSizeF { get; } = ScreenSizeI.To2DF();

        public static asd.Vector2DF ScreenBasis { get; } = ScreenSizeI.To2DF() / new asd.Vector2DF(16, 9);

        public static asd.Vector2DF Scale { get; } = new asd.Vector2DF(0.5f, 0.5f);

        public static asd.Vector2DF GatheredItemPos { get; } = new asd.Vector2DF(4, 0.3f);

        public static asd.Color[] TextColors { get; } = { new asd.Color(127, 69, 0), new asd.Color(167, 117, 41), new asd.Color(208, 165, 83) };

        public static float AnalogInputThreshold { get; } = 0.5f;

        public static int[] Version
        {
            get
            {
                var versions = new List<string>(System.Diagnostics.
                FileVersionInfo.GetVersionInfo(
                    System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion.Split('.'));

                // Every dotted part of FileVersion must be an integer, otherwise int.Parse throws.
                // The array is rebuilt on every access.
                return versions.ConvertAll(x => int.Parse(x)).ToArray();
            }
        }
    }
}
