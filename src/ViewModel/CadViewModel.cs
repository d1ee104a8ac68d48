/*
 * Pairs an install with the condition it was matched against.
 */
using ZwStart.Cad;
using ZwStart.Models;

namespace ZwStart.ViewModel
{
    public class CadViewModel
    {
        public CadViewModel(ICad cad, CadCondition cadCond)
        {
            Cad = cad;
            CadCond = cadCond;
        }

        public ICad Cad { get; }
        public CadCondition CadCond { get; }
    }
}
