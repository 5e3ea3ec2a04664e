namespace Pelteto
{

// 틱을 갖는 개체가 구현해야하는 인터페이스
public interface ITickable
{
	// 틱 발생시 호출
	void tick();
}

}
