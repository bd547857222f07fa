/*
 * Gives callers the current FEM model, the selection and the project version. The model object is
 * built lazily and discarded when native events report a change. The constructor subscribes this
 * object to a fixed list of native events. The handler sets the cached model to null on the
 * matching ones, and the next FEMModel read rebuilds it.
 */
namespace GartaVia.Steel.Fem.Legacy
{
    using System;
    using C5;
    using GartaVia.Project;
    using Soldemex.Legacy.NativeAccess;
    using Soldemex.Legacy.NativeAccess.Events;

    public class NFEMManager : IFEMManager, INativeEventHandler
    {
        private static readonly int[] EVENTS = new[]
                                                   {
                                                       250001, 190007, 
                                                       190008, 190010, 
                                                       190011, 
                                                       190028
                                                   };

        /// <summary>
        /// Each entry is compared with a table's prefix by exact string equality, so the trailing
        /// '*' is part of the value that must match.
        /// </summary>
        private static readonly string[] TABLE_PREFIXES = new[]
                                                              {
                                                                  "FEMMODEL*", "FEMDEF*", "STR*", "STDEF*", "SEAMDEF*",
                                                                  "STT*", "EXC*", "PLATES*"
                                                              };

        private readonly IProjectVersion _version;
        private NFEMModel _femModel;

        public NFEMManager(IProjectVersion pversion)
        {
            _version = pversion;
            NativeEventDispatcher.RegisterListener(EVENTS, this);
        }

        #region IFEMManager Members

        public virtual IFEMModel FEMModel
        {
            get
            {
                if ( _femModel == null )
                {
                    // A result of 0 means no model is active and throws; any other result is
                    // passed to NFEMModel.
                    var name = FEM.Dmr("", "M");
                    if (name == 0)
                        throw new SoldemexRuntimeException("No active FEM model");
                    _femModel = new NFEMModel(this, name);
                }
                return _femModel;
            }
        }

        public virtual IIndexed<string> Selection
        {
            get { return FEMExt.SelectedObjects; }
        }

        public virtual IProjectVersion ProjectVersion
        {
            get { return _version; }
        }

        #endregion
        #region INativeEventHandler Members

        public virtual void EventOccuredHandler(object o, SoldemexNativeEventArgs e)
        {
            // With no cached model there is nothing to discard, so events are ignored.
            if (_femModel == null)
                return;

            switch (e.SubsysID)
            {
                // From subsystem 25 only event 250001 resets the model, while subsystems 1 and 24
                // reset it on any event they deliver.
                case 25:
                    if (e.EventNumber == 250001)
                        Reset();
                    break;
                case 19:
                    // The first event parameter must be a boxed double holding the table id. Only
                    // changes to tables whose prefix is listed in TABLE_PREFIXES reset the model.
                    IList<object> eventParameters = CollectionConvertor.ToC5(e.EventParameters);
                    var tableID = Convert.ToInt32((double) eventParameters[0]);
                    var prefix = Soldemex.Legacy.NativeAccess.TP.GetPrefix(tableID);
                    foreach (string tablePrefix in TABLE_PREFIXES)
                        if (prefix.Equals(tablePrefix))
                        {
                            Reset();
                            return;
                        }
                    break;
                case 1:
                    Reset();
                    break;
                case 24:
                    Reset();
                    break;
            }
        }

        #endregion
        /// <summary>
        /// Only drops the cached model; the next FEMModel read rebuilds it from the active native
        /// model.
        /// </summary>
        protected internal void Reset()
        {
            _femModel = null;
        }
    }
}
