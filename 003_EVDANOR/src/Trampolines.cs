using System;
using Foundation;

namespace ObjCRuntime {

	// The rest of the partial Trampolines at the end of EVDANORCollectionViewGridLayout.cs: the
	// block's entry point (SDActionArity1V0.Invoke) and the wrapper of a native block
	// (NIDActionArity1V0) that Create builds.
	static partial class Trampolines {
		static internal partial class SDActionArity1V0 {
			/// <summary>
			/// Runs the managed Action&lt;bool&gt; that the block carries.
			/// </summary>
			[MonoPInvokeCallback (typeof (DActionArity1V0))]
			static unsafe void Invoke (IntPtr block, bool obj)
			{
				var descriptor = (BlockLiteral *) block;
				var del = (Action<bool>) (descriptor->Target);
				if (del != null)
					del (obj);
			}
		}

		internal partial class NIDActionArity1V0 {
			[Preserve (Conditional = true)]
			public unsafe NIDActionArity1V0 (BlockLiteral *block)
			{
				blockPtr = _Block_copy ((IntPtr) block);
				invoker = block->GetDelegateForBlock<DActionArity1V0> ();
			}
		}
	}
}
