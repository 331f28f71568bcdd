/*
 * Keeps a registry of view-to-frame bindings. Bind picks the controller factories whose view and
 * frame types fit the pair, builds a Binding that creates and binds one controller per factory,
 * and records it under the view. A per-frame count tracks how many views share each frame, and
 * Unbind tears a binding down and cleans up the frame once its last view leaves. Factory lists are
 * computed once per view type and frame type pair, then cached in the priority order set at
 * construction. A guard set makes a nested Bind or Unbind of a view already being processed do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SolmeTix
{
	internal class BindingManager: IBindingManager
	{
		/// <summary>
		/// All registered factories, sorted once by the priority solver; every cached list keeps
		/// this order, which is the order controllers are created and bound.
		/// </summary>
		private readonly IControllerFactory[] _controllerFactories;
		private readonly Dictionary<Key, IControllerFactory[]> _factoryMap;

		private readonly Dictionary<object, Binding> _bindings;
		/// <summary>
		/// Number of views bound to each frame; for example, two views on frame F give 2, and F is
		/// removed and cleaned up only when its count would drop to 0.
		/// </summary>
		private readonly Dictionary<object, int> _frameBindings;
		/// <summary>
		/// Views whose Bind or Unbind is running; a reentrant call for the same view, such as one
		/// made from a controller, finds the view here and does nothing.
		/// </summary>
		private readonly HashSet<object> _inbindingProcess = new HashSet<object>();

		public BindingManager()
		{
			var solver = Service<IPrioritySolver>.GetInstance();
			_controllerFactories = solver.Sort(Service<IControllerFactory>.GetAllInstances()).ToArray();

			_factoryMap = new Dictionary<Key, IControllerFactory[]>();
			_bindings = new Dictionary<object, Binding>();
			_frameBindings = new Dictionary<object, int>();
		}

		public void Bind(object view, object frame)
		{
			if (view == null)
			{
				throw new ArgumentNullException(nameof(view));
			}

			if (frame == null)
			{
				throw new ArgumentNullException(nameof(frame));
			}

			var binding = GetViewBinding(view);
			// Binding the same view to the same frame again does nothing; binding it to a
			// different frame throws instead of rebinding.
			if (binding != null)
			{
				if (binding.Frame != frame)
				{
					throw new ArgumentException("View already binded to {0}".FormatWith(binding.Frame), nameof(view));
				}

				return;
			}

			if (_inbindingProcess.Add(view))
			{
				try
				{
					var newBinding = new Binding();
					// The binding is stored before any controller runs, so a lookup of this view
					// from inside a controller's Bind already finds it.
					_bindings[view] = newBinding;

					var viewType = view.GetType();
					var frameType = frame.GetType();

					// GetOrDefault yields 0 for a frame seen for the first time, so its count
					// starts at 1.
					var refCount = _frameBindings.GetOrDefault(frame);
					_frameBindings[frame] = refCount + 1;

					var factories = GetFactories(viewType, frameType);

					newBinding.Bind(view, frame, factories);
				}
				finally
				{
					_inbindingProcess.Remove(view);
				}
			}
		}

		public void Unbind(object view)
		{
			if (view == null)
			{
				throw new ArgumentNullException(nameof(view));
			}

			if (_inbindingProcess.Add(view))
			{
				try
				{
					var binding = _bindings.GetOrDefault(view);
					if (binding == null)
					{
						return;
					}

					var frame = binding.Frame;
					// Controllers are unbound while the binding is still registered; only then is
					// it removed and the frame's count decremented.
					binding.Unbind();
					_bindings.Remove(view);
					var refCount = _frameBindings[frame];
					if (refCount == 1)
					{
						_frameBindings.Remove(frame);

						(frame as IFrame)?.Cleanup();
					}
					else
					{
						_frameBindings[frame] = refCount - 1;
					}
				}
				finally
				{
					_inbindingProcess.Remove(view);
				}
			}
		}

		public IBinding GetViewBinding(object view)
		{
			if (view == null)
			{
				throw new ArgumentNullException(nameof(view));
			}

			return _bindings.GetOrDefault(view);
		}

		public IBinding[] GetFrameBindings(object frame)
		{
			if (frame == null)
			{
				throw new ArgumentNullException(nameof(frame));
			}

			return _bindings.Where(x => Equals(x.Value.Frame, frame)).Select(x => x.Value).ToArray();
		}

		public IBinding[] GetAllBindings()
		{
			return _bindings.Values.ToArray();
		}

		private IControllerFactory[] GetFactories(Type viewType, Type frameType)
		{
			var key = new Key(viewType, frameType);
			IControllerFilter filter = null;
			if (Container.HasEntry<IControllerFilter>())
			{
				filter = Service<IControllerFilter>.GetInstance();
			}

			var factories = _factoryMap.GetOrDefault(key);
			if (factories == null)
			{
				// The filter is consulted only when a pair is first seen; later calls reuse the
				// cached list even if a filter has been registered or changed since.
				_factoryMap[key] = factories = _controllerFactories.Where(factory => IsValidFactory(factory, viewType, frameType, filter)).ToArray();
			}

			return factories;
		}

		private bool IsValidFactory(IControllerFactory factory, Type viewType, Type frameType, IControllerFilter filter)
		{
			// A factory fits when its declared types are assignable from the actual ones, so a
			// factory for a base view or frame type also applies to derived types.
			if (!factory.ViewType.GetTypeInfo().IsAssignableFrom(viewType.GetTypeInfo()) ||
			    !factory.FrameType.GetTypeInfo().IsAssignableFrom(frameType.GetTypeInfo()))
			{
				return false;
			}

			if (filter == null)
			{
				return true;
			}

			// Controllers marked with RequiredAttribute bypass the filter and are kept whenever
			// their types fit.
			if (factory.ControllerType.IsDefined(typeof(RequiredAttribute)))
			{
				return true;
			}

			return !filter.Skip(factory.ControllerType, viewType, frameType);
		}

		public Type[] GetOrderedControllerTypes(object view, object frame)
		{
			if (view == null)
			{
				throw new ArgumentNullException(nameof(view));
			}

			if (frame == null)
			{
				throw new ArgumentNullException(nameof(frame));
			}

			var viewType = view.GetType();
			var frameType = frame.GetType();
			// Reports the controller types Bind would create for this pair, in binding order,
			// without creating any controllers.
			return this.GetFactories(viewType, frameType).Select(x => x.ControllerType).ToArray();
		}

		private struct Key
		{
			public readonly Type ViewType;
			public readonly Type FrameType;

			public Key(Type viewType, Type frameType)
			{
				ViewType = viewType;
				FrameType = frameType;
			}

			public override bool Equals(object obj)
			{
				var key = (Key)obj;
				return key.FrameType.Equals(FrameType) && key.ViewType.Equals(ViewType);
			}

			public override int GetHashCode()
			{
				return FrameType.GetHashCode() ^ ViewType.GetHashCode();
			}

			public override string ToString()
			{
				return "View: '{0}'; Frame: '{1}'".FormatWith(ViewType, FrameType);
			}
		}

		private class Binding: IBinding
		{
			public object View { get; private set; }
			public object Frame { get; private set; }

			private RawList<IBindingController> _controllers;
			/// <summary>
			/// Shared by every Binding: emptied controller lists are returned here on Unbind, up to
			/// 128 of them, and reused by the next Bind.
			/// </summary>
			private static readonly Queue<RawList<IBindingController>> ListPool = new Queue<RawList<IBindingController>>();

			public void Bind(object view, object frame, IControllerFactory[] factories)
			{
				this.View = view;
				this.Frame = frame;

				if (factories != null)
				{
					if (!ListPool.TryDequeue(out _controllers))
					{
						_controllers = new RawList<IBindingController>(factories.Length);
					}

					for (var i = 0; i < factories.Length; i++)
					{
						var factory = factories[i].Factory;
						var controller = factory();
						// Only controllers whose Bind returns true are kept, so only they receive
						// Unbind later.
						if (controller.Bind(view, frame))
						{
							_controllers.Add(controller);
						}
					}
				}

				(this.Frame as Frame)?.CallBinded();
			}

			public void Unbind()
			{
				if (_controllers == null)
				{
					return;
				}

				// Controllers are unbound in reverse of their binding order; each slot is nulled
				// so that a pooled list holds no reference to them.
				for (var i = _controllers.Count - 1; i >= 0; i--)
				{
					var controller = _controllers[i];
					controller.Unbind();
					_controllers[i] = null;
				}

				_controllers.Count = 0;
				if (ListPool.Count < 128)
				{
					ListPool.Enqueue(_controllers);
				}

				_controllers = null;

				(this.Frame as Frame)?.CallUnbinded();
			}

			public override string ToString() => $"[Binding: View={View}, Frame={Frame}]";
		}
	}
}
