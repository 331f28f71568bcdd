/*
 * Registers binding controllers into a composition batch. Each controller factory is wrapped in a
 * ControllerFactoryWrapper, which records the controller type and the two type arguments it
 * supplies to IBindingController<,>. That wrapper is then registered as an IControllerFactory
 * instance. An assembly scan registers classes carrying the service attribute under every
 * interface they implement, and routes other concrete controller classes through the same wrapper
 * path.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using SolmeTix;
using SolmeTix.Trimming;


namespace System {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class PresentationCompositionExtentionMethods {

		/// <summary>
		/// Registers a factory that produces the strongly-typed <typeparamref name="T"/> controller.
		/// </summary>
		public static void RegisterController<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.Interfaces)] T>(
												this ICompositionBatch batch,
												Func<T> controllerFactory)
						where T : IBindingController {

			// The registered instance is the wrapper, not a controller; the typed factory lives
			// inside the wrapper.
			batch.RegisterInstance<IControllerFactory>(CreateControllerFactoryWrapper<T>(controllerFactory));

		}

		/// <summary>
		/// Registers the untyped controller factory creator for the specified IBindingController type.
		/// </summary>
		public static void RegisterController(
												this ICompositionBatch batch,
												[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.Interfaces)] Type controllerType,
												Func<IBindingController> controllerFactory) {

			var parameters = controllerType.GetGenericArguments(typeof(IBindingController<,>));

			ControllerFactoryWrapper wrapper;
			// When the lookup does not yield exactly two arguments for IBindingController<,>, both
			// the view type and the frame type fall back to object.
			if (parameters.Length == 2) {
				wrapper = new ControllerFactoryWrapper(controllerType,
													parameters[0],
													parameters[1],
													controllerFactory);
			} else {
				wrapper = new ControllerFactoryWrapper(controllerType,
													typeof(object),
													typeof(object),
													controllerFactory);
			}
			batch.RegisterInstance<IControllerFactory>(wrapper);
		}

		/// <summary>
		/// Registers all the services marked with the [Service] attribute and all the
		/// controllers implementing <see cref="IBindingController"/> from the assembly.
		/// </summary>
		/// <remarks>
		/// Services marked with the [Replace] attribute replace the existing
		/// registrations of their interfaces.
		///
		/// Types marked with the [Ignore] attribute, abstract types and open
		/// generic types are skipped.
		/// </remarks>
		public static void RegisterAllAssemblyControllersAndServices(
												this ICompositionBatch batch,
												Assembly sourceAssembly) {

			var ignoreAttributeType = typeof(IgnoreAttribute);
			var serviceAttributeType = typeof(ServiceAttribute);
			var replaceAttributeType = typeof(ReplaceAttribute);
			var bindingControllerInterface = typeof(IBindingController).GetTypeInfo();

			// The checks run in this order: the ignore attribute excludes a type outright, then
			// only concrete, closed classes continue. The service attribute wins over the
			// controller check, so a class that has it and also implements IBindingController is
			// registered only as a service.
			foreach (var type in ReflectionTypes.GetTypes(sourceAssembly)) {

				var typeInfo = ReflectionTypes.Get(type).GetTypeInfo();

				if (!typeInfo.IsDefined(ignoreAttributeType, inherit: false)) {
					if (typeInfo.IsClass && !typeInfo.IsAbstract && !typeInfo.ContainsGenericParameters) {
						if (typeInfo.IsDefined(serviceAttributeType, inherit: false)) {
							var concreteType = ReflectionTypes.Get(type);
							if (typeInfo.IsDefined(replaceAttributeType, inherit: false)) {
								// Each implemented interface, inherited ones included, gets its
								// own compiled factory. Expression.New needs a public
								// parameterless constructor and throws if the class has none.
								foreach (var i in typeInfo.ImplementedInterfaces) {
									var factory = Expression.Lambda<Func<object>>(Expression.New(concreteType)).Compile();
									// Replace first drops the earlier parts for that interface, so
									// when two replace-marked classes share an interface, the one
									// scanned later is the one kept.
									batch.Replace(i, factory);
								}
							} else {
								foreach (var i in typeInfo.ImplementedInterfaces) {
									var factory = Expression.Lambda<Func<object>>(Expression.New(concreteType)).Compile();
									batch.Register(i, factory);
								}
							}

						} else if (bindingControllerInterface
													.IsAssignableFrom(typeInfo)) {

							var concreteType = ReflectionTypes.Get(type);
							// The compiled factory builds a new controller on every call through
							// the parameterless constructor.
							var factory = Expression.Lambda<Func<IBindingController>>(Expression.New(concreteType)).Compile();
							batch.RegisterController(concreteType, factory);
						}
					}
				}
			}
		}

		/// <summary>
		/// NoInlining keeps this method as its own stack frame, so GetCallingAssembly reports the
		/// assembly that called this overload.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Obsolete("Используй метод в который нужно явно передавать Assembly из которого происходит вызов метода. Получить Assembly можно так - Assembly.GetExecutingAssembly()")]
		public static void RegisterAllAssemblyControllersAndServices(this ICompositionBatch batch) {

			var sourceAssembly = global::System.Reflection.Assembly.GetCallingAssembly();
			RegisterAllAssemblyControllersAndServices(batch, sourceAssembly);
		}

		/// <summary>
		/// This has the same shape as the untyped overload. The lambda adapts Func&lt;T&gt; to
		/// Func&lt;IBindingController&gt;, which the constraint on T allows.
		/// </summary>
		static ControllerFactoryWrapper CreateControllerFactoryWrapper<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.Interfaces)] T>(Func<T> controllerFactory)
					where T : IBindingController {

			var controllerType = typeof(T);


			var parameters = controllerType.GetGenericArguments(typeof(IBindingController<,>));

			if (parameters.Length == 2) {

				return new ControllerFactoryWrapper(controllerType,
													parameters[0],
													parameters[1],
													() => controllerFactory());
			}
			return new ControllerFactoryWrapper(controllerType,
													typeof(object),
													typeof(object),
													() => controllerFactory());

		}



		/// <summary>
		/// The wrapper holds the controller metadata used to match by controller, view and frame
		/// type. Priority is computed from the controller type on each read rather than stored.
		/// </summary>
		class ControllerFactoryWrapper : IControllerFactory, IPrioritizedObject {
			public Type ControllerType { get; private set; }
			public Type ViewType { get; private set; }
			public Type FrameType { get; private set; }
			public Func<IBindingController> Factory { get; private set; }

			public ControllerFactoryWrapper(
									Type controllerType,
									Type viewType,
									Type frameType,
									Func<IBindingController> factory) {
				ControllerType = controllerType;
				ViewType = viewType;
				FrameType = frameType;
				Factory = factory;
			}

			public IPriority Priority {
				get {
					return PrioritySolver.GetTypePriority(ControllerType);
				}
			}

			public override string ToString() {
				return $"[Controller: Type={ControllerType}]";
			}
		}

	}
}
