/*
 * Contract for taking part in a two-stage unlock exchange: each stage fills a key by reference and
 * later receives whether it succeeded.
 */
using System;

namespace BRASATEC.Application.Licensing
{
    public interface IRequireUnlock
    {
        void RequestUnlockA(ref int[] aiKey);
        Boolean ReturnUnlockA(Boolean bSuccess, int[] aiKey);
        void RequestUnlockB(ref int[] aiKey);
        void ReturnUnlockB(Boolean bSuccess);
    }
}
