/*
 * Enumerates a character's states, including the phases of a jump.
 */
namespace FairyScroll.GUI.Game {
internal enum CharacterStatus {
  NotIntialized, Idle, Walking, JumpStart, JumpingUp, JumpingDown, JumpLanding, Push, Hold, Dropped
}
}
