// Stand-in for the helper that fakes touches from the mouse in the editor: InputHelper only
// declares a field of this type, so it is an empty class.
public class TouchCreator
{
}
