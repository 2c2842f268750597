/*
 * Turns an exception into a FileSet: a tree of FormTable entries for the exception and its causes,
 * plus flat tables of the methods and types they refer to by integer id. DeleteBitmap builds a new
 * SymbolService per call; ToEntry walks the exception, get_selection_from_dialog registers each
 * stack-frame method as a Dialog, and write_ReferenceProvider registers each type as a
 * ReferenceProvider. Both tables deduplicate by key, so a method or type met twice gets one entry
 * and one id. Id 0 stands for a null method or type, so real ids start at 1.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Newtonsoft.Json;
using merged;

namespace ns_Xcodeproj
{
    sealed class SymbolService
    {
        /// <summary>
        /// Keyed by the reflection object, so each type or method is stored once; the values become
        /// typerefs and framerefs.
        /// </summary>
        public readonly Dictionary<Type, ReferenceProvider> urls_for_TypeLibrary = new Dictionary<Type, ReferenceProvider>();
        public readonly Dictionary<MethodBase, Dialog> urls_for_FunctionLibrary = new Dictionary<MethodBase, Dialog>();

        /// <summary>
        /// Next ids to hand out, both starting at 1 because 0 means null. Example: the first new
        /// method gets 1, the next new one 2, and meeting the first again returns 1 without
        /// advancing the counter.
        /// </summary>
        int idx_dialog = 1;
        int idx_refs = 1;

        SymbolService()
        {
        }

        public static FileSet DeleteBitmap(Exception err_)
        {
            SymbolService converter = new SymbolService();
            // Object initializers run in text order, so error is built first and the tables read
            // afterwards already hold every method and type it reached.
            return new FileSet
            {
                error = converter.ToEntry(err_),
                typerefs = converter.urls_for_TypeLibrary.Values.ToList(),
                framerefs = converter.urls_for_FunctionLibrary.Values.ToList()
            };
        }


        FormTable ToEntry(Exception err_)
        {
            StackTrace st = new StackTrace(err_);
            // An exception created but never thrown has no frames; if it implements
            // NodeCollection, the trace captured at its construction is used instead.
            if (st.FrameCount == 0)
            {
                var czp = err_ as NodeCollection;
                if (czp != null)
                {
                    st = czp.strace;
                }
            }
            List<int> idx_Modelframes = new List<int>(); // references
            // Each frame becomes the id of its method, in StackTrace order with frame 0 first; a
            // frame without a method gives 0.
            for (int i = 0; i < st.FrameCount; i++)
            {
                MethodBase m = st.GetFrame(i).GetMethod();
                idx_Modelframes.Add(get_selection_from_dialog(m));
            }
            List<Exception> my_list = new List<Exception>();
            // An AggregateException contributes all its inner exceptions as causes, any other
            // exception at most its single InnerException; the aggregate check comes first because
            // an aggregate's InnerException shows only one of them.
            if (err_ is AggregateException)
            {
                my_list.AddRange((err_ as AggregateException).InnerExceptions);
            }
            else if (err_.InnerException != null)
            {
                my_list.Add(err_.InnerException);
            }
            // Causes recurse through this same instance, so they share the tables and a type seen
            // in both the outer and an inner exception keeps one id.
            List<FormTable> causes_list = my_list.Select(ToEntry).ToList();
            return new FormTable
            {
                message = err_.Message,
                @type =  write_ReferenceProvider(err_.GetType()),
                causes = causes_list,
                frames = idx_Modelframes
            };
        }

        int get_selection_from_dialog (MethodBase m_)
        {
            if (m_ == null)
            {
                return 0;
            }

            if (urls_for_FunctionLibrary.ContainsKey(m_))
            {
                return urls_for_FunctionLibrary[m_].id;
            }

            Dialog efc = new Dialog
            {
                id = idx_dialog++,
                name = m_.Name
            };
            urls_for_FunctionLibrary[m_] = efc;

            // Constructors are not MethodInfo, so they get return type 0.
            efc.returnType = (m_ is MethodInfo ? write_ReferenceProvider((m_ as MethodInfo).ReturnType) : 0);

            efc.genericTypes = doc_func(m_.IsGenericMethod, m_.GetGenericArguments);
            efc.declaringType = write_ReferenceProvider(m_.DeclaringType);
            efc.parameters = m_.GetParameters().Select(ToEntry).ToList();
            return efc.id;
        }

        List<int> doc_func(bool a, Func<Type[]> f)
        {
            // The Func defers GetGenericArguments until the flag says the member is generic;
            // otherwise the result is an empty list, never null.
            return !a ?  new List<int>() : f().Select(write_ReferenceProvider).ToList();    
        }

        int write_ReferenceProvider(Type type_)
        {
            // Null yields 0, as for the DeclaringType of a type that is not nested.
            if (type_ == null)
            {
                return 0;
            }

            if (urls_for_TypeLibrary.ContainsKey(type_))
            {
                return urls_for_TypeLibrary[type_].id;
            }

            ReferenceProvider s = new ReferenceProvider
            {
                id = idx_refs++,
                name = type_.Name,
                nameSpace = type_.Namespace,
                assembly = type_.Assembly.FullName,
                isGenericParameter = type_.IsGenericParameter
            };
            // Registering before resolving generic arguments and declaring type ends recursion on
            // cycles. Example: the open List<T> lists T as a generic argument, and T's
            // DeclaringType is List<T> again, which is then found in the table and returns its id.
            urls_for_TypeLibrary[type_] = s;

            s.genericTypes = doc_func(type_.IsGenericType, type_.GetGenericArguments);
            s.declaringType = write_ReferenceProvider(type_.DeclaringType);
            return s.id;
        }

        AddinManager ToEntry(ParameterInfo p_)
        {
            return new AddinManager
            {
                name = p_.Name,
                type = write_ReferenceProvider(p_.ParameterType)
            };
        }
    }

    /// <summary>
    /// Result of DeleteBitmap; the int ids inside error point into typerefs and framerefs.
    /// </summary>
    sealed class FileSet
    {
        FormTable _error;
        List<ReferenceProvider> _refs;
        List<Dialog> _frames;

        public FileSet()
        {}

        public FormTable error
        {
            get
            {
                return _error;
            }
            set
            {
                _error = value;
            }
        }

        public List<ReferenceProvider> typerefs
        {
            get
            {
                return _refs;
            }
            set
            {
                _refs = value;
            }
        }

        public List<Dialog> framerefs
        {
            get
            {
                return _frames;
            }
            set
            {
                _frames = value;
            }
        }
    }

    /// <summary>
    /// One method from a stack frame; declaringType and returnType hold type ids, 0 meaning none,
    /// and genericTypes a list of type ids.
    /// </summary>
    sealed class Dialog
    {
        int _id;
        int _declaring_type;
        int _return_type;
        string _name;
        List<AddinManager> _parameters;
        List<int> _generic_types;

        public Dialog()
        {}

        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public int declaringType
        {
            get
            {
                return _declaring_type;
            }
            set
            {
                _declaring_type = value;
            }
        }

        public int returnType
        {
            get
            {
                return _return_type;
            }
            set
            {
                _return_type = value;
            }
        }

        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public List<AddinManager> parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
            }
        }

        public List<int> genericTypes
        {
            get
            {
                return _generic_types;
            }
            set
            {
                _generic_types = value;
            }
        }
    }

    /// <summary>
    /// One type; declaringType is 0 for a type that is not nested, and genericTypes is empty unless
    /// the type is generic.
    /// </summary>
    sealed class ReferenceProvider
    {
        int _id;
        string _name;
        string _namespace;
        string _assembly;
        List<int> _generic_types;
        int _declaring_type;
        bool _is_generic_parameter;

        public ReferenceProvider()
        {}

        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Written to JSON under the key namespace.
        /// </summary>
        [JsonProperty(PropertyName = "namespace")]
        public string nameSpace
        {
            get
            {
                return _namespace;
            }
            set
            {
                _namespace = value;
            }
        }

        public string assembly
        {
            get
            {
                return _assembly;
            }
            set
            {
                _assembly = value;
            }
        }

        public List<int> genericTypes
        {
            get
            {
                return _generic_types;
            }
            set
            {
                _generic_types = value;
            }
        }

        public int declaringType
        {
            get
            {
                return _declaring_type;
            }
            set
            {
                _declaring_type = value;
            }
        }

        /// <summary>
        /// True for a type parameter such as T, which has no generic arguments of its own.
        /// </summary>
        public bool isGenericParameter
        {
            get
            {
                return _is_generic_parameter;
            }
            set
            {
                _is_generic_parameter = value;
            }
        }
    }
}
