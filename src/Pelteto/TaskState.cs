namespace Pelteto
{
    /// <summary>
    /// An avatar's task (AvatarBase.state); 0 is no task.
    /// </summary>
    public enum TaskState
    {
        EXPEDITIOIN = 1,
    }
}
