/// <summary>
/// Pairs a MapNode with a ParentIndex value set by callers.
/// </summary>
public class PathItem
{
	public MapNode NowNode;
	public int	ParentIndex;
}
