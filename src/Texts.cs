/*
 * Fixed Japanese interface strings: the startup failure message and caption shown by Main, plus
 * label arrays for the config screen, selector, pause dialog and yes/no prompt.
 */
namespace FairyScroll.GUI
{
	internal static class Texts
	{
		public static string InitializeErrorText { get; } = "初期化に失敗しました。必要なソフトウェアがインストールされていないか、スペックが不足している可能性があります。";
		public static string InitializeErrorCaption { get; } = "エラー";


		public static string[] ConfigArrows { get; } = { "<<", ">>" };
		public static string[] ConfigContent { get; } = { "BGM 音量", " SE 音量", "コントローラ" };
		public static string[] ConfigCtrl { get; } = { "PS4", "XBox" };
		public static string[] ConfigAA { get; } = { "きれい", "かるい" };
		public static string[] ConfigConfirm { get; } = { "保存する", "もどる" };

		public static string SelectorCancel { get; } = "もどる";

		public static string[] PauseDialog { get; } = { "もどる", "はじめから", "あきらめる" };

		public static string[] YesNo { get; } = { "はい", "いいえ" };
	}
}
