/*
 * Defines how atlas page textures are loaded and unloaded, and the texture wrap modes.
 */
namespace Spine {
public interface TextureLoader {
    void Load (AtlasPage page, string path);
    void Unload (object texture);
}

public enum TextureWrap
{
    MirroredRepeat,
    ClampToEdge,
    Repeat
}
}
