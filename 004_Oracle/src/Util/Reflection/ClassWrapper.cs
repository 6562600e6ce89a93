/*
 * Wraps a System.Type in order to create instances and to find and call methods by reflection. The
 * parameterless constructor is looked up once and cached by GetNullaryConstructor, which both
 * CreateInstance() and IsNullaryConstructable use. The other constructor and method calls build a
 * type signature, taken from the arguments' runtime types when none is given, and GetMethod
 * resolves a method from it by exact or assignable matching. Reflection failures are rethrown as
 * ReflectionWrapperException, and an exception thrown inside an invoked method as
 * ReflectionTargetWrapperException wrapping that method's own exception.
 */
using System;
using System.Reflection;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Util.Reflection
{	
	class ClassWrapper{
		private Type impl;
		/// <summary>
		/// Marks the cache as filled, because a null nullaryConstructor alone cannot tell "not
		/// looked up yet" from "none found".
		/// </summary>
		private bool isConstructableKnown;
		private ConstructorInfo nullaryConstructor;
		
		internal ClassWrapper(Object obj)
			: this(obj.GetType())
		{			
		}
		
		internal ClassWrapper(Type cls)
		{
            this.impl = cls;
		}
		
		internal virtual Object CreateInstance()
		{
			// Checking first gives a clear message for abstract types and types without a public
			// parameterless constructor.
			if (!IsNullaryConstructable())
				throw new ReflectionWrapperException("Class '" + GetCanonicalName() + "' cannot be constructed by reflection, or requires arguments.");
			try
			{			
				return GetNullaryConstructor().Invoke(null);
			}
			catch (System.Exception x)
			{
				throw new ReflectionWrapperException(x.Message, x);
			}
		}
		
		public virtual bool IsNullaryConstructable()
		{
			return (null != GetNullaryConstructor());
		}
		
		private ConstructorInfo GetNullaryConstructor()
		{
			if (!isConstructableKnown)
			{
				isConstructableKnown = true;
				nullaryConstructor = null;
				// Abstract types are never given a constructor. GetConstructor(Type[]) searches
				// public instance constructors only.
				if (!impl.IsAbstract)
				{
					/* already checked if abstract */
					nullaryConstructor = impl.GetConstructor(System.Type.EmptyTypes);
				}
			}
			return nullaryConstructor;
		}
		
		public virtual Object CreateInstance(Object[] args)
		{
            // Every element of args must be non-null, because its GetType is read to build the
            // signature.
            Type[] signature = new Type[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                signature[i] = args[i].GetType();
            }
            return CreateInstance(args, signature);
		}
		
        internal virtual Object CreateInstance(Object[] args, Type[] signature)
        {
            if (args.Length != signature.Length)
                throw new IllegalArgumentException("The number of arguements must match the specified signature");
            for (int i = 0; i < args.Length; i++)
            {
                // A null argument skips the type check, so it is accepted for any declared
                // parameter type.
                if (args[i] != null && !signature[i].IsAssignableFrom(args[i].GetType()))
                    throw new IllegalArgumentException("Can not assign type: " + signature[i].ToString() + " from " + args[i].GetType().ToString());
            }
            ConstructorInfo ctor = impl.GetConstructor(signature);
            if (ctor == null)
            {
                throw new ReflectionWrapperException("Can not find constructor that takes no parameters.");
            }
            return ctor.Invoke(args);
        }
		
		internal virtual bool IsClassWrapperForObject(Object obj)
		{
			return impl.Equals(obj.GetType());
		}
		
		public override System.String ToString()
		{
			return "ClassWrapper{" + "impl=" + impl + '}';
		}
		
        public virtual Type GetWrappedClass()
        {
			return impl;
		}

        public virtual bool IsInterface()
		{
			return impl.IsInterface;
		}
		
        public virtual Type[] GetInterfaces()
 		{
 			return impl.GetInterfaces();
 		}
 		
 		public virtual System.String GetName()
 		{
 			return impl.Name;
 		}
 		
 		public virtual System.String GetCanonicalName()
 		{
 			return impl.FullName;
 		}
 		
        public virtual bool IsAssignableFrom(System.Type valueClass)
		{
			return impl.IsAssignableFrom(valueClass);
		}
		
        public virtual bool HasMethod(System.String name, Type returnType, Type[] parameterTypes, bool strict)
		{
            return GetMethod(name, returnType, parameterTypes, strict) != null;
		}
		
        public virtual Object InvokeMethod(Object target, System.String name, Type returnType, Object[] args, bool strict)
		{
            // As in CreateInstance(Object[]), every argument must be non-null, and its runtime
            // type becomes the required parameter type.
            Type[] signature = new Type[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                signature[i] = args[i].GetType();
            }
            return InvokeMethod(target, name, returnType, signature, args, strict);
		}

        public virtual Object InvokeMethod(Object target, System.String name, Type returnType, Type[] paramTypes, Object[] args, bool strict)
		{
            MethodInfo method = GetMethod(name, returnType, paramTypes, strict);
			if (method == null)
				throw new ReflectionWrapperException("No such method exists");
			try
			{
                return method.Invoke(target, args);
			}
            catch(TargetInvocationException ex)
            {
                // Unwraps TargetInvocationException so that the invoked method's own exception and
                // message are passed on.
                throw new ReflectionTargetWrapperException(ex.InnerException.Message, ex.InnerException);
            }
            catch (System.Exception x)
            {
                throw new ReflectionWrapperException(x.Message, x);
            }
		}

        /// <summary>
        /// Scans the type's public members with the given name and checks each method that has the
        /// right number of parameters. Every candidate gets an exact test, and also an assignable
        /// test when strict is false. A null returnType matches static methods only. Candidates are
        /// tried in the order GetMember returns them and the first that passes wins, so a loose
        /// match on an earlier overload is returned before an exact match on a later one.
        /// </summary>
        public MethodInfo GetMethod(System.String name, Type returnType, Type[] paramTypes, bool strict)
        {
            MemberInfo[] allMethods = this.impl.GetMember(name);
            for (int i = 0; i < allMethods.Length; i++)
            {
                if (allMethods[i] is MethodInfo)
                {
                    MethodInfo method = allMethods[i] as MethodInfo;
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == paramTypes.Length)
                    {
                        // Exact example: returnType int and paramTypes {string} match a method int
                        // M(string).
                        if ((returnType == null && method.IsStatic) || returnType == method.ReturnType)
                        {
                            bool match = true;
                            for (int j = 0; j < paramTypes.Length; j++)
                            {
                                if (parameters[j].ParameterType != paramTypes[j])
                                {
                                    match = false;
                                    break;
                                }
                            }
                            if (match)
                            {
                                return method;
                            }
                        }
                        if (!strict)
                        {
                            // Loose example: returnType object accepts a method returning string,
                            // and paramTypes {string} fits a parameter declared as object.
                            if ((returnType == null && method.IsStatic) || (returnType != null && returnType.IsAssignableFrom(method.ReturnType)))
                            {
                                bool match = true;
                                for (int j = 0; j < paramTypes.Length; j++)
                                {
                                    if (!parameters[j].ParameterType.IsAssignableFrom(paramTypes[j]))
                                    {
                                        match = false;
                                        break;
                                    }
                                }
                                if (match)
                                {
                                    return method;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Passing typeof(void) as returnType matches void methods, whereas null matches static
        /// methods with any return type.
        /// </summary>
        public static System.Type GetVoidType()
        {
            return typeof(void);
        }
	}
}
