/*
 * Names the animation modes for a lightning bolt: none, random, loop or ping-pong.
 */
namespace DigitalRuby.LightningBolt
{
    public enum LightningBoltAnimationMode
    {
        None,
        Random,
        Loop,
        PingPong
    }
}
