/*
 * Keeps two stacks while a rulebase is loaded: the entities being processed and the scope
 * identifiers that are open. Both belong to the rulebase given at construction. Peeks and pops on
 * an empty stack return null instead of failing.
 */
using System;
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local
{
	public sealed class LoaderContext
	{
		private readonly HaleyStack entityStack;
		private readonly HaleyStack scopeStack;
		private readonly LocalRulebase rulebase;

		internal LoaderContext( LocalRulebase rulebase )
		{
			entityStack = new HaleyStack( 5 );
			scopeStack = new HaleyStack( 5 );
			this.rulebase = rulebase;
		}

		public LocalRulebase GetRulebase() 
		{
			return rulebase;
		}

		public void PushEntity( LocalEntity entity )
		{
			entityStack.Push( entity );
		}

		public LocalEntity CurrentEntity()
		{
			if ( entityStack.IsEmpty() )
			{
				return null;
			}
			return (LocalEntity) entityStack.Peek();
		}

		public LocalEntity PopEntity()
		{
			if ( entityStack.IsEmpty() )
			{
				return null;
			}
			return (LocalEntity) entityStack.Pop();
		}

		public void PushScopeId( String scopeId )
		{
			// Identifiers must be unique across the whole stack, not just at the top, so pushing
			// one that is already open anywhere throws.
			if ( scopeStack.Contains( scopeId ) )
			{
				throw new IllegalArgumentException( "Scope identifier " + scopeId +
					" already exists in this context" );
			}
			scopeStack.Push( scopeId );
		}

		public String CurrentScopeId()
		{
			if ( scopeStack.IsEmpty() )
			{
				return null;
			}
			return (String) scopeStack.Peek();
		}

		/// <summary>
		/// Membership is tested against every entity on the stack, so an entity anywhere in the
		/// current nesting is found.
		/// </summary>
		public bool ContainsEntity( Entity entity ) 
		{
			return entityStack.Contains( entity );
		}

		public bool ContainsScopeId( String scopeId ) 
		{
			return scopeStack.Contains( scopeId );
		}

		public String PopScopeId()
		{
			if ( scopeStack.IsEmpty() )
			{
				return null;
			}
			return (String) scopeStack.Pop();
		}
	}
}
