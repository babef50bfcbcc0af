/// <summary>
/// Child game object part that can optionally mirror its parent's facing.
/// </summary>
public class ActorPartialGameObject : ActorGameObject
{
    public bool syncFace = false;
}
