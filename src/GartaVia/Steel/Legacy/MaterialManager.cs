/*
 * Caches materials by name, building each NMaterial from the materials table on its first request
 * and reusing it afterwards. The manager registers itself as a change listener on that table, and
 * any table update empties the cache, so later requests rebuild their materials from the changed
 * table.
 */
using C5;
using GartaVia.Tableprocessing;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing.Legacy;
using Soldemex.Util.Observer;

namespace GartaVia.Steel.Legacy
{
    public class MaterialManager : ITableChangeListener, IGenericListener
    {
        private NTable _table;
        private IDictionary<string, IMaterial> _materials;

        public MaterialManager(ISteelModel steelModel)
        {
            _materials=new HashDictionary<string, IMaterial>();
            _table=steelModel.ProjectVersion.GetTable(ST.Current("M"));
            // Without the table no material could be built, so construction fails at once.
            if(_table==null) throw new SoldemexRuntimeException("materials table missing");
            _table.AddChangeListener(this);
        }

        public IMaterial GetMaterial(string mat)
        {
            IMaterial m=_materials.Get(mat);
            if(m == null)
            {
                m=new NMaterial(mat, _table);
                _materials.Add(mat,m);
            }
            return m;
        }

        public virtual void Update(NTable table)
        {
            _materials.Clear();
        }

        public virtual bool Update(params object[] parameters)
        {
            // Acts only when the first parameter is an NTable and always returns false; an empty
            // parameter array throws IndexOutOfRangeException.
            if(parameters[0] is NTable) Update((NTable)parameters[0]);
            return false;
        }
    }
}
