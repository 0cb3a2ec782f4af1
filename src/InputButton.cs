public enum InputButton
{
    Attack1,
}
