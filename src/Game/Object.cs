/*
 * Base sprite whose Update the scene subscribes to its model object's OnUpdate event.
 */
using System;
using asd;

namespace FairyScroll.GUI.Game
{
	internal abstract class Object : TextureObject2D
	{
		public abstract void Update ();
	}
}
