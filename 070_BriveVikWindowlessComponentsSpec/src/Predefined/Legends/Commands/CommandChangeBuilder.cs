/*
 * Offers a command that switches a LegendComponent to a legend builder of one fixed type. The
 * constructor validates and stores the component and builder type. OnUpdate shows the command,
 * checks it when the component's current builder matches that type, and enables it when the
 * component accepts a freshly created instance. OnExecute creates an instance through
 * CreateNewBuilder, assigns it, and can then reset the builder defaults.
 */
using System;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Commands
{
    public class CommandChangeBuilder : Command
    {
        private static bool _doEnabledCheck = true;

        public CommandChangeBuilder(LegendComponent legendComponent, Type builderType)
        {
            if (legendComponent == null)
                throw new System.ArgumentNullException("legendComponent");

            if (builderType == null)
                throw new System.ArgumentNullException("builderType");

            // The type must implement ILegendBuilder, because CreateNewBuilder instantiates it and
            // casts the result to that interface.
            if (!typeof(ILegendBuilder).IsAssignableFrom(builderType))
                throw new System.ArgumentOutOfRangeException("builderType");

            LegendComponent = legendComponent;
            BuilderType = builderType;

            // Example: a base Name of "Legend" with builder type "BarBuilder" becomes
            // "Legend_BarBuilder".
            Name = Name + "_" + this.BuilderType.Name; // Make the command unique for different builder types of the same "source compoenent"
        }

        [DefaultValue(true)]
        public bool InitBuilderDefaults { get; set; } = true;

        public LegendComponent LegendComponent { get; private set; }
        public Type BuilderType { get; private set; }


        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            bool isCheckedBuilder = LegendComponent.LegendBuilder != null && LTComponentHelper.MatchType(LegendComponent.LegendBuilder.GetType(), BuilderType);

            this.Visible = true;

            // A new builder instance is created on every update only to ask the component whether
            // it can use one; if creation fails, the error is reported and null is passed to
            // CanUseBuilder.
            ILegendBuilder legendBuilder = this.CreateNewBuilder(updateArgs.ExecutionContext?.GetCallingWindow());

            Enabled = CommandChangeBuilder._doEnabledCheck &&
                      this.LegendComponent.CanUseBuilder(legendBuilder);


            Checked = isCheckedBuilder;
        }

        protected virtual ILegendBuilder CreateNewBuilder(IWindow wnd)
        {
            try
            {
                // Activator.CreateInstance needs a public parameterless constructor on
                // BuilderType, and any failure lands in the catch below.
                object legendBuilder = Activator.CreateInstance(BuilderType);
                return legendBuilder as ILegendBuilder;
            }
            catch (Exception err)
            {
                // Errors go to the calling window when there is one and to tracing otherwise;
                // either way the caller gets null.
                if (wnd != null)
                    TraceHelper.DisplayError(wnd, err, true);
                else
                    TraceHelper.TraceAndReportError(err, true, true);
                return null;
            }
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);
            bool isCheckedBuilder = LegendComponent.LegendBuilder != null && LTComponentHelper.MatchType(LegendComponent.LegendBuilder.GetType(), BuilderType);
            // Executing while a matching builder is already active does nothing, so the current
            // builder and its settings are kept.
            if (isCheckedBuilder)
                return;

            ILegendBuilder legendBuilder = CreateNewBuilder(executeArgs.ExecutionContext?.GetCallingWindow());

            if (legendBuilder == null)
                return;

            this.LegendComponent.LegendBuilder = legendBuilder;

            // Defaults are initialised only after the new builder has been assigned, so they apply
            // to that builder.
            if (InitBuilderDefaults)
                this.LegendComponent.InitBuilderDefaults(InitDefaultsModes.Default);

        }
    }
}
