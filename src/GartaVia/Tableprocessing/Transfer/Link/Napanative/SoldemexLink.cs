/*
 * Connects the transfer framework to the running native Soldemex instance. Table access and the
 * table builder go to whichever project version is current at call time. The link takes no
 * options, keeps no close state and creates a SoldemexTransaction per request.
 */
using System;
using C5;
using GartaVia.Project.Legacy;
using GartaVia.Project;
using Soldemex.Legacy;
using Soldemex.TableProcessing.Legacy;


namespace GartaVia.Tableprocessing.Transfer.Link.Napanative
{

    public class SoldemexLink : ResourceLinkSkeletonImpl
    {
        public const String ALLOW_PARTIAL_UPDATES = "allow-partial-updates";

        /// <summary>
        /// Fixed option set reported by the getter: allow-partial-updates is false, and the
        /// dictionary is read-only.
        /// </summary>
        private static readonly IDictionary<String, Object> DEFAULT_OPTIONS;

        private readonly NativeSoldemex _soldemex;

        static SoldemexLink()
        {
            var opts = new HashDictionary<String, Object>();
            opts.Add(ALLOW_PARTIAL_UPDATES, false);
            DEFAULT_OPTIONS = Collections.UnmodifiableDictionary(opts);
        }

        public SoldemexLink(ISoldemex soldemex)
        {
            if (soldemex == null) throw new ArgumentException("Soldemex instance must be given");
            // The cast requires the concrete native implementation and throws for any other ISoldemex.
            _soldemex = (NativeSoldemex)soldemex;
        }

        public override bool SupportsCompoundKeys
        {
            get { return false; }
        }

        public override IDictionary<String, Object> TransferOptions
        {
            get { return DEFAULT_OPTIONS; }
            // Only an empty map is accepted and any entry throws. An accepted empty map changes
            // nothing, because the getter always returns DEFAULT_OPTIONS.
            set
            {
                if (value.Count > 0) throw new ArgumentException("Soldemex link does not support any options");
            }
        }

        public override ITransaction GetTransaction(IDictionary<String, Object> paras)
        {
            return new SoldemexTransaction(this, paras);
        }

        /// <summary>
        /// Closing does nothing and Closed always reports false, so the link stays usable after
        /// Close.
        /// </summary>
        public override void Close()
        { }

        public override bool Closed
        {
            get { return false; }
        }

        /// <summary>
        /// This and TableBuilder resolve the project version on each call, so they follow project
        /// switches and throw InvalidOperationException when no project is active.
        /// </summary>
        internal NTable GetNTable(string name)
        {
            NProjectVersion ver = _soldemex.CurrentProjectVersion;
            if (ver == null) throw new InvalidOperationException("No project active");
            return ver.GetTable(name);
        }

        public ITableBuilder TableBuilder
        {
            get
            {
                IProjectVersion p = _soldemex.CurrentProjectVersion;
                if (p == null) throw new InvalidOperationException("No project active");
                return p.TableBuilder;
            }
        }
    }
}
