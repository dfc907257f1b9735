/*
 * Button subclass with no added members; it behaves as a plain Button.
 */
using Xamarin.Forms;

namespace galtenia.classes
{
    public class CustomButton:Button
    {
    }
}
