/*
 * State with no behaviour of its own beyond what StateBase gives it.
 */
using Foundation.States;

namespace Fashionista.States
{
    public class ChooseBackendState : StateBase
    {
    }
}
