namespace Pelteto
{

/// <summary>
/// Transform state of a character. transformedBy reports a transform caused by another character,
/// not one activated by this character itself.
/// </summary>
public interface ITransformable
{
	// 트랜스폼 활성
	void transformActivated();

	// 트랜스폼 비활성
	void transformDeactivated();

	// 트랜스폼 되었나?
	bool isTransformActivated();

	// 트랜스폼 당했음
	void transformedBy(BaseCharacter from);
}

}
