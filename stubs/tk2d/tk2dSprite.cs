// Stand-in for the 2D Toolkit (tk2d) library: tk2dSprite, a plain sprite.
public class tk2dSprite : tk2dBaseSprite
{
}
