using GalaSoft.MvvmLight;

namespace DotToComma.ViewModel
{
    /// <summary>
    /// Empty; it has only the property-change support inherited from ViewModelBase.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
    }
}
