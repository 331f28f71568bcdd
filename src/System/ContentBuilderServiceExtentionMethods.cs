using System.ComponentModel;
using System.Threading.Tasks;
using SolmeTix;
using SolmeTix.ContentBuilder;

namespace System
{
    /// <summary>
    /// Автоопределитель типов
    /// </summary>
    [EditorBrowsable (EditorBrowsableState.Never)]
    public static class ContentBuilderServiceExtentionMethods
    {
        /// <summary>
        /// Анализирует аргументы, вызывает построитель с переданным контекстом
        /// </summary>
        public static void Build (this IContentBuilderService service, string context, object node, params object[] args)
        {
            // A context with no registered chain is skipped silently, so building for an unknown
            // context does nothing.
            IBuildChain c = service [context];
            if (c == null) return;
            c.Build (node, args);
        }

        /// <summary>
        /// Анализирует аргументы, вызывает построитель с переданным контекстом
        /// </summary>
        public static async Task BuildAsync (this IContentBuilderService service, string context, object node, params object[] args)
        {
            IBuildChain c = service [context];
            if (c == null) return;
            await c.BuildAsync (node, args);
        }

        /// <summary>
        /// Анализирует аргументы, вызывает фабрику с переданным контекстом
        /// </summary>
        public static object Create (this IContentBuilderService service, string context, Type resultType, params object[] args)
        {
            IBuildChain c = service [context];
            // An unknown context yields null rather than an exception; callers must handle null.
            if (c == null) return null;
            return c.Create (resultType, args);
        }

        /// <summary>
        /// Анализирует аргументы, вызывает фабрику с переданным контекстом
        /// </summary>
        public static async Task<object> CreateAsync (this IContentBuilderService service, string context, Type resultType, params object[] args)
        {
            IBuildChain c = service [context];
            if (c == null) return null;
            return await c.CreateAsync (resultType, args);
        }

        /// <summary>
        /// Анализирует аргументы, вызывает фабрику с переданным контекстом
        /// </summary>
        public static T Create<T> (this IContentBuilderService service, string context, params object[] args)
            where T : class
        {
            // The cast follows the service call, so a factory returning an object of another type
            // throws InvalidCastException here.
            return (T)service.Create (context, typeof(T), args);
        }



        /// <summary>
        /// Анализирует аргументы, вызывает фабрику с переданным контекстом
        /// </summary>
        public static async Task<T> CreateAsync<T> (this IContentBuilderService service, string context, params object[] args)
            where T : class
        {
            return (T)await service.CreateAsync (context, typeof(T), args);
        }

        /// <summary>
        /// Анализирует аргументы, вызывает фабрику и параметризованный строитель с переданным контекстом
        /// </summary>
        public static T CreateAndBuild<T> (this IContentBuilderService service, string context, params object[] args)
            where T : class
        {
            // Creation comes first and building only runs on a non-null object, so a null from the
            // factory skips the builder and is returned as is.
            T o = (T)service.Create (context, typeof(T), args);
            // The same context and arguments are passed to the builder as to the factory.
            if (o != null) service.Build (context, o, args);
            return o;
        }

        /// <summary>
        /// Анализирует аргументы, вызывает фабрику и параметризованный строитель с переданным контекстом
        /// </summary>
        public static async Task<T> CreateAndBuildAsync<T> (this IContentBuilderService service, string context, params object[] args)
            where T : class
        {
            // The untyped result is awaited before the cast, so a wrong type surfaces as
            // InvalidCastException after the factory finishes.
            var o = await service.CreateAsync (context, typeof(T), args);
            var result = (T)o;
            // Building is skipped when the factory gives null or no chain exists for the context.
            if (result != null) await service.BuildAsync (context, result, args);
            return result;
        }
    }
}
