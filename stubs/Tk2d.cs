// Stand-in for 2D Toolkit (tk2d): sprites, sliced sprites, text meshes, sprite animators and the
// camera anchor. They draw nothing; they keep what they are told where 2D Toolkit keeps it.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
    public Vector2 texelSize = new Vector2(1, 1);
}

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] Color m_Color = Color.white;
    [SerializeField] Vector3 m_Scale = Vector3.one;
    [SerializeField] int m_SpriteId;
    [SerializeField] string m_SpriteName;
    public bool FlipY;

    public Color color { get { return m_Color; } set { m_Color = value; } }

    public Vector3 scale { get { return m_Scale; } set { m_Scale = value; } }

    public int spriteId { get { return m_SpriteId; } }

    /// <summary>
    /// A new definition is built on each call from the last name given, ignoring spriteId, with a
    /// texel size of one; tk2d returns the collection's definition for spriteId.
    /// </summary>
    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = m_SpriteName }; } }

    public void SetSprite(int newSpriteId) { m_SpriteId = newSpriteId; }

    public void SetSprite(string spriteName) { m_SpriteName = spriteName; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
    public Color color = Color.white;
}

public class tk2dSpriteAnimationClip
{
    public string name;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }

    public void Play(string name) { CurrentClip = new tk2dSpriteAnimationClip { name = name }; }
}

public class tk2dCameraAnchor : MonoBehaviour { }
