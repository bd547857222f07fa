/*
 * Collects name rules per object type, with each type mapping to an ordered list of rule strings.
 * Rules come from AddNameRule and the Create factories: Create(type) adds the rule "*", and
 * Create(part) files the part's ID under NONE. The rules map is exposed only through the private
 * GetRulesMap, which FilterConverter reaches by reflection.
 */
using C5;
using GartaVia.Steel;

namespace GartaVia.Topology
{
	public class Filter
	{
		public enum ObjectType
		{
			SEAM,
			STIFFENER,
			MAIN_OBJECT,
			BOUNDARY,
			OPENING,
			REFERENCE_SURFACE,
			CURVE,
            NONE
		}

        private readonly IDictionary<ObjectType, IIndexed<string>> _rules;

		public static Filter Create()
		{
			return new Filter();
		}

		public static Filter Create(ObjectType type, string nameRule)
		{
			return new Filter(type, nameRule);
		}

		public static Filter Create(ObjectType type)
		{
		    return new Filter(type);
	    }

        public static Filter Create(ISteelObject part)
        {
            return new Filter(ObjectType.NONE, part.ID);
        }

		private Filter()
		{
			_rules = new HashDictionary<ObjectType, IIndexed<string>>();
		}

        private Filter(ObjectType type, string nameRule) : this()
        {
            AddNameRule(type, nameRule);
        }

		private Filter(ObjectType type) : this()
		{
		    AddNameRule(type, "*");
		}

	    public void AddNameRule(ObjectType type, string nameRule)
	    {
            IIndexed<string> ruleSet = _rules.Get(type);
            if (ruleSet == null)
	        {
                // The list for a type is created on its first rule. HashedArrayList keeps
                // insertion order and refuses duplicates, so the same rule added twice for one
                // type is stored once.
                ruleSet = new HashedArrayList<string>();
                _rules.Add(type, ruleSet);
	        }
            ruleSet.Add(nameRule);
	    }

        private IDictionary<ObjectType, IIndexed<string>> GetRulesMap()
		{
            return Collections.UnmodifiableDictionary(_rules);
		}
	}
}
