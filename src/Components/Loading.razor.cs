using Microsoft.AspNetCore.Components;

namespace MiriTor.Components
{
    public partial class Loading : LayoutComponentBase
    {
    }
}
