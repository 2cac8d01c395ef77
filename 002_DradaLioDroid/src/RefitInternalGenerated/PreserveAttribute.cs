#pragma warning disable
namespace DradaLio.Droid.RefitInternalGenerated
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Refit generates this attribute to mark members that the linker must keep; inheritance is
    /// supported so that derived marker types are kept too.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes",
        Justification = "Since the code being preserved can vary, this attribite needs to support inheritance.")]
    [ExcludeFromCodeCoverage]
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Struct |
        AttributeTargets.Enum |
        AttributeTargets.Constructor |
        AttributeTargets.Method |
        AttributeTargets.Property |
        AttributeTargets.Field |
        AttributeTargets.Event |
        AttributeTargets.Interface |
        AttributeTargets.Delegate,
        Inherited = true)]
	sealed class PreserveAttribute : Attribute
	{
		/// <summary>
		/// Marks an entire class as needing preservation by the linker.
		/// </summary>
		public bool AllMembers;

		/// <summary>
		/// Marks a conditionally accessed method or field as needing preservation by the linker.
		/// </summary>
		/// <remarks>
		/// When applied to a method that is conditionally accessed but has
		/// other accessed overloads, every overload does not need the PreserveAttribute.
		/// i.e. apply the PreserveAttribute to only the conditional branches that need it.
		/// </remarks>
		public bool Conditional;
	}
}
