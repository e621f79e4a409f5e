using System;

namespace MethodicCreationLib.MethodicExchange
{
    // SKELETON (issue 6): to be completed
    public static class MethodicPackageImport
    {
        public static bool ImportMethodics()
        {
            throw new NotImplementedException();
        }
    }
}
