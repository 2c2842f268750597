/*
 * Exposes a single method, Files, which returns a List of VectorSet values.
 */
using Foundation;
using CoreFoundation;
using AppKit;
using Accounts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace merged
{
    public interface DirectoryManager
    {
        System.Collections.Generic.List<VectorSet> Files();
    }
}
