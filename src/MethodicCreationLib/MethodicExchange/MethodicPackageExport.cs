using System;
using System.Collections.Generic;
using DataAccess.Entities;

namespace MethodicCreationLib.MethodicExchange
{
    // SKELETON (issue 6): to be completed
    public static class MethodicPackageExport
    {
        public static bool ExportMethodics(List<Methodic> methodics, bool askFolder, out List<Methodic> exported, out Dictionary<Methodic, Exception> errors, out string message, bool unused)
        {
            throw new NotImplementedException();
        }
    }
}
