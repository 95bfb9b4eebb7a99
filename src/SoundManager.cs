/*
 * Plays BGM and SE through the engine, scaling the ConfigData volumes from 0–100 to 0–1. Only one
 * BGM handle is tracked: StopBGM sets it to -1 after stopping or starting a fade-out. VolumeUpdate
 * reapplies the BGM volume to that handle after the settings change.
 */
using asd;

namespace FairyScroll.GUI
{
	static class SoundManager
	{
		public static int CurrentBgm { get; private set; }

		public static void StartBGM(SoundSource src, float fade = -1)
		{
			CurrentBgm = Engine.Sound.Play(src);
			Engine.Sound.SetVolume(CurrentBgm, ConfigData.VolumeBGM / 100.0f);

			if (fade > 0)
			{
				Engine.Sound.FadeIn(CurrentBgm, fade);
			}
		}

		public static void StopBGM(float fade = -1)
		{
			if (!Engine.Sound.GetIsPlaying(CurrentBgm))
				return;

			if (fade > 0)
			{
				Engine.Sound.FadeOut(CurrentBgm, fade);
			}
			else
			{
				Engine.Sound.Stop(CurrentBgm);
			}
			CurrentBgm = -1;
		}

		public static int PlaySE(SoundSource src)
		{
			var h = Engine.Sound.Play(src);
			Engine.Sound.SetVolume(h, ConfigData.VolumeSE / 100.0f);
			return h;
		}

		public static void StopSE(int id)
		{
			Engine.Sound.Stop(id);
		}

		public static void VolumeUpdate()
		{
			Engine.Sound.SetVolume(CurrentBgm, ConfigData.VolumeBGM / 100.0f);
		}
	}
}
