/*
 * Provides camera-specific numeric ranges, each with a HasRange flag, Min, Max and a settable
 * Value. The holder forwards to a swappable source range, and the empty version stands for a
 * missing option. The ushort and float versions read min, max and current from the Artemis DLL and
 * write value changes back to it. The ushort version binds its camera later through SetHandle,
 * while the float version reads at construction.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public static class ICameraSpecificRangeExtender
	{
		/// <summary>
		/// Returns the value only while HasRange is true, so a camera without the range gives null
		/// rather than a default such as zero.
		/// </summary>
		public static Nullable<T> GetNullableValue<T>(this ICameraSpecificRange<T> range) where T : struct, IComparable
		{
			if (range.HasRange.Value)
			{
				return new Nullable<T>(range.Value);
			}

			return null;
		}
	}

	/// <summary>
	/// Consumers can keep one object while Set replaces the range behind it or removes it.
	/// </summary>
	public class CameraSpecificRangeHolder<T> : BaseSimpleUpdatable, ICameraSpecificRange<T> where T : IComparable
	{
		private SmartHandlerHolder<bool> hasRange;
		private SmartHandlerHolder<T> min;
		private SmartHandlerHolder<T> max;
		private SmartSettableHandlerHolder<T> value;

		public CameraSpecificRangeHolder()
		{
			hasRange = new SmartHandlerHolder<bool>(false);
			min = new SmartHandlerHolder<T>(default(T));
			max = new SmartHandlerHolder<T>(default(T));
			value = new SmartSettableHandlerHolder<T>(default(T));
		}

		public void Clear()
		{
			Set(null);
		}

		/// <summary>
		/// A null range clears all four holders. Otherwise each holder follows the matching handler
		/// of range, and Value follows range itself. FireUpdated is raised in both cases.
		/// </summary>
		public void Set(ICameraSpecificRange<T> range)
		{
			if (range == null)
			{
				hasRange.Clear();
				min.Clear();
				max.Clear();
				value.Clear();
			}
			else
			{
				hasRange.SetHandler(range.HasRange);
				min.SetHandler(range.Min);
				max.SetHandler(range.Max);
				value.SetHandler(range);
			}
			FireUpdated();
		}

		public void ClearValue()
		{
			// Only the value holder is cleared here; hasRange, min and max keep their sources, and
			// no update is fired.
			value.ClearValue();
		}

		public ISmartHandler<bool> HasRange
		{
			get
			{
				return hasRange;
			}
		}

		public ISmartHandler<T> Min
		{
			get
			{
				return min;
			}
		}

		public ISmartHandler<T> Max
		{
			get
			{
				return max;
			}
		}

		public T Value
		{
			get
			{
				return value.Value;
			}
			set
			{
				this.value.Value = value;
			}
		}
	}

	/// <summary>
	/// Stands for a camera without the option: HasRange is always false, Value is always default,
	/// and writes are discarded.
	/// </summary>
	public class CameraSpecificRangeEmpty<T> : BaseSimpleUpdatable, ICameraSpecificRange<T> where T : IComparable
	{
		public ISmartHandler<bool> HasRange
		{
			get
			{
				return SmartHandler.AlwaysFalse;
			}
		}

		public ISmartHandler<T> Min
		{
			get
			{
				return SmartHandler.Empty<T>();
			}
		}

		public ISmartHandler<T> Max
		{
			get
			{
				return SmartHandler.Empty<T>();
			}
		}

		public T Value
		{
			get
			{
				return default(T);
			}

			set
			{
			}
		}

		public void ClearValue()
		{
		}
	}

	public class CameraSpecificRangeUShort : SmartHandlerRange<ushort>, ICameraSpecificRange<ushort>
	{
		private ushort id;
		private IArtemisDLL dll;
		private IntPtr handle;
		private SmartHandler<bool> hasRange;

		/// <summary>
		/// Min, max and value all start at zero until SetHandle reads the camera.
		/// </summary>
		public CameraSpecificRangeUShort(ushort id, IArtemisDLL dll) : base((ushort)0, (ushort)0, (ushort)0)
		{
			this.id = id;
			this.dll = dll;
			hasRange = new SmartHandler<bool>(false);

			AddListen(this, OnSetValue);
		}

		public void SetHandle(IntPtr handle)
		{
			this.handle = handle;

			hasRange.Value = dll.HasCameraSpecificOption(handle, id);

			// Without the option only HasRange changes; any earlier min, max and value stay as
			// they were.
			if (!hasRange.Value)
			{
				return;
			}

			ushort min;
			ushort max;
			ushort current;

			// The range is only updated when the DLL returns OK.
			if (dll.CameraSpecificOptionGet(handle, id, out min, out max, out current) == ArtemisError.OK)
			{
				Set(min, max, current);
			}

		}

		private void OnSetValue()
		{
			dll.CameraSpecificOptionSet(handle, id, Value);
		}

		public ISmartHandler<bool> HasRange
		{
			get
			{
				return hasRange;
			}
		}
	}

	public class CameraSpecificRangeFloat : SmartHandlerRange<float>, ICameraSpecificRange<float>
	{
		private SmartHandler<bool> hasRange;

		public CameraSpecificRangeFloat(IntPtr handle, ushort id, IArtemisDLL artemisDLL) : base(0f, 0f, 0f)
		{
			hasRange = new SmartHandler<bool>(artemisDLL.HasCameraSpecificOption(handle, id));

			if (!hasRange.Value)
			{
				return;
			}

			float min;
			float max;
			float current;
			if (artemisDLL.CameraSpecificOptionGet(handle, id, out min, out max, out current) == ArtemisError.OK)
			{
				Set(min, max, current);
			}

			// The listener is added only when the option exists and after Set has run, so loading
			// the initial values is not written back to the camera.
			AddListen(this, () => artemisDLL.CameraSpecificOptionSet(handle, id, Value));
		}

		public ISmartHandler<bool> HasRange
		{
			get
			{
				return hasRange;
			}
		}
	}
}
