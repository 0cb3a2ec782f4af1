public interface IInputButtonsProvider
{
    bool this[InputButton button] { get; }
}
