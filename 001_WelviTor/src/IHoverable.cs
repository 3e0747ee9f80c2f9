/// <summary>
/// Declares start and end hover callbacks for implementing objects.
/// </summary>
public interface IHoverable
{
    void OnHover();
    void OnHoverEnd();
}
