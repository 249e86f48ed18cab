/*
 * Interfaces used around element factories. IEMDocumentProperty gives an object a settable
 * document. IPreferedContainer lets a component answer whether it prefers a given windowless
 * container.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using System.ComponentModel.Design;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Easymap.Controls;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Factories.Kopieren;
using WindowlessContainer = BriveVik.WindowlessComponents.WindowlessContainer;



#nullable enable
namespace BriveVik.Easymap.App.Factories {
    public interface IEMDocumentProperty {
        EMDocument Document { get; set; }
    }


    public interface IPreferedContainer {
        bool IsPreferedContainer(WindowlessContainer wc);
    }

}
