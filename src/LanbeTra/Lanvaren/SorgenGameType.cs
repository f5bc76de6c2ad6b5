/*
 * Names six game types, from Runner to Jumper.
 */
namespace LanbeTra.Lanvaren
{
    public enum SorgenGameType {Runner, Racer, Bouncer, Hopter, Floater, Jumper};
}
