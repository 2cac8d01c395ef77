// Stand-in for Android.Runtime: JNI handle ownership, [GeneratedEnum] and the resource id hook.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        /// <summary>No resource ids to fix up without an Android build.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
