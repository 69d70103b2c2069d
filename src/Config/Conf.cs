/*
 * Holds the program's settings, translated interface text and reference data in one static class.
 * On first use, the static constructor loads seven settings from a per-user registry key into an
 * in-memory CURRENT table, writing the default for any value that is missing. It then builds probe
 * brushes and an alloy table from a built-in list plus a text file in the roaming application data
 * folder. Typed properties read and write settings through GetValue and SetValue, and the serial
 * properties also cache parsed values in fields. Changing language or unit raises
 * StaticPropertyChanged with property names so bindings to these static properties re-read their
 * values.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace ElnoBex.Config
{
    /// <summary>
    /// Every member is static, so the class is one store shared by the whole process. The static
    /// constructor runs once, on the first access to any member, after every static field
    /// initializer in the class has run in the order written.
    /// </summary>
    public class Conf
    {
        /// <summary>
        /// Cached copy of the serial_latency setting. The starting value of -1 is below
        /// SerialLatencyMin, and that is what makes the first SerialLatency read parse the stored
        /// text. Any cached value at or above the minimum is returned without looking at the
        /// settings table again.
        /// </summary>
        private static int _serialLatency = -1;
        /// <summary>
        /// Cached serial_debug flag. Null means the stored text has not been converted yet, so the
        /// first SerialDebug read parses it and later reads use this field.
        /// </summary>
        private static bool? _serialDebug = null;
        /// <summary>
        /// Cached serial_com number, filled on the first SerialCom read. SerialComAuto and
        /// SerialComManual do not use it; they parse the stored text themselves on every call.
        /// </summary>
        private static int? _serialCom = null;

        // local properties
        private static string SoftwareName = "SMTix-2.0";
        /// <summary>
        /// Opens the per-user registry key named after SoftwareName with write access, creating it
        /// if absent, so SetValue can store values under it. Static field initializers run in
        /// textual order, so SoftwareName must stay declared above this line; otherwise the key
        /// name would be built without it.
        /// </summary>
        private static RegistryKey _rkeyStorage = Registry.CurrentUser.CreateSubKey($@"SOFTWARE\{SoftwareName}");
        /// <summary>
        /// Opened with write access. OpenSubKey returns null rather than throwing when the key does
        /// not exist.
        /// </summary>
        private static RegistryKey _rkeyStartup = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
        /// <summary>
        /// Two tables of text settings. DEFAULT lists the seven known keys and their fallback
        /// values. CURRENT starts empty and the static constructor fills it with one entry per
        /// DEFAULT key, so after startup GetValue can read any of those keys without a missing-key
        /// exception. Values stay as text, and each typed property converts them when read, for
        /// example "25" for serial_latency or "Celsius" for temp.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> _config_dic = new Dictionary<string, Dictionary<string, string>>()
        {
            {
                "DEFAULT" ,
                new Dictionary<string, string>()
                {
                    {"full_screen" , "false"},
                    {"linear_step" , "false"},
                    {"serial_debug" , "false"},
                    {"serial_latency" , "25"},
                    {"serial_com" , "-1"},
                    {"temp" , "Celsius"},
                    {"lang" , "English"},
                }
            },
            {
                "CURRENT",
                new Dictionary<string, string>()
            }
        };

        /// <summary>
        /// Translation tables keyed by the language name that is stored in the lang setting and
        /// listed by Langs. Inner keys are the same strings as the public Lang_ property names
        /// further down, which lets SetLanguages raise one change notification per key and have the
        /// matching bound property refresh. The lang value must be one of these outer keys, and any
        /// key a getter asks for must exist in that language's table; otherwise the dictionary
        /// indexer throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> _lang = new Dictionary<string, Dictionary<string, string>>()
        {
                {
                "Francais",
                new Dictionary<string, string>()
                {
                    { "Lang_Error_Disconnected" , "Four non connecter" },
                    { "Lang_Error_Probes" , "Impossible de lire les sondes" },
                    { "Lang_Error_Probes_Reference" , "La sonde de référence sélectionnée n'est pas connectée" },
                    { "Lang_Error_Probes_Reference_NotSupported" , "La sonde de référence sélectionnée n'est pas pris en charge par le four" },
                    { "Lang_Error_StatusInfo" , "Impossible de lire l'état du four" },
                    { "Lang_Error_CycleInfo" , "Impossible de lire l'état du cycle" },
                    { "Lang_Error_CycleStart" , "Impossible de démarrer le cycle" },
                    { "Lang_Error_Step" , "Nombre de paliers non pris en charge par le four" },
                    { "Lang_Error_NotSupported" , "Le four ne prend pas en charge cette fonction" },
                    { "Lang_Error_OvenParameter" , "Impossible de définir les paramètres du four" },
                    { "Lang_Error_StepOverMax" , "Température trop haut. Valeur modifié a la température maximum possible." },
                    { "Lang_Error_StepOverMin" , "Température trop bas. Valeur modifié a la température minimum possible." },


                    { "Lang_Generic_Model" , "Modèle" },
                    { "Lang_Generic_Stopped" , "Arrêter" },
                    { "Lang_Generic_DoorOpen" , "Porte ouverte" },
                    { "Lang_Generic_Preheat" , "Préchauffage" },
                    { "Lang_Generic_Cooling" , "Refroidissement" },
                    { "Lang_Generic_Ready" , "Prêt" },
                    { "Lang_Generic_Cycle" , "Cycle" },
                    { "Lang_Generic_End" , "Fin" },
                    { "Lang_Generic_Error" , "Erreur" },
                    { "Lang_Generic_Info" , "Information" },
                    { "Lang_Generic_Warning" , "Attention" },
                    { "Lang_Generic_Question" , "Question" },
                    { "Lang_Generic_Yes" , "Oui" },
                    { "Lang_Generic_No" , "Non" },
                    { "Lang_Generic_Ok" , "Ok" },
                    { "Lang_Generic_Sure" , "Êtes vous sûrs ?" },
                    { "Lang_Generic_Cancel" , "Annuler" },
                    { "Lang_Generic_Next" , "Suivant" },
                    { "Lang_Generic_Previous" , "Précédent" },
                    { "Lang_Generic_Second" , "Sec" },
                    { "Lang_Generic_Seconds" , "Secondes" },
                    { "Lang_Generic_Auto" , "Automatique" },
                    { "Lang_Generic_Manual" , "Manuel" },
                    { "Lang_Generic_Celsius" , "Celsius (°C)" },
                    { "Lang_Generic_Fahrenheit" , "Fahrenheit (°F)" },
                    { "Lang_Generic_Kelvin" , "Kelvin (K)" },
                    { "Lang_Generic_Celsius_Sign" , "°C" },
                    { "Lang_Generic_Fahrenheit_Sign" , "°F" },
                    { "Lang_Generic_Kelvin_Sign" , "K" },

                    { "Lang_Menu_File" , "Fichier" },
                    { "Lang_Menu_File_New" , "Nouveau" },
                    { "Lang_Menu_File_Open" , "Ouvrir" },
                    { "Lang_Menu_File_Close" , "Fermer" },
                    { "Lang_Menu_File_Save" , "Enregistrer" },
                    { "Lang_Menu_File_SaveAs" , "Enregistrer sous" },
                    { "Lang_Menu_File_Print" , "Imprimer" },
                    { "Lang_Menu_File_Export" , "Exporter" },
                    { "Lang_Menu_File_ExportPDF" , "Fichier PDF (.pdf)" },
                    { "Lang_Menu_File_ExportCSV" , "Fichier Excel (.csv)" },
                    { "Lang_Menu_File_ExportJPG" , "Fichier Image (.jpg)" },
                    { "Lang_Menu_File_Exit" , "Quitter" },

                    { "Lang_Menu_View" , "Affichage" },
                    { "Lang_Menu_View_LinearStep" , "Palier linéaire" },
                    { "Lang_Menu_View_FullScreen" , "Plein écran" },
                    { "Lang_Menu_View_Languages" , "Langues" },
                    { "Lang_Menu_View_Temperature" , "Température" },

                    { "Lang_Menu_Tools" , "Outils" },
                    { "Lang_Menu_Tools_DetectHardware" , "Détecter un four connecté" },
                    { "Lang_Menu_Tools_ProbesCalibration" , "Étalonnage des sondes" },
                    { "Lang_Menu_Tools_SerialLatency" , "Latence du port série" },
                    { "Lang_Menu_Tools_SerialCom" , "Port série du four" },
                    { "Lang_Menu_Tools_EditAlloy" , "Éditez alliages personnalisé" },

                    { "Lang_Dialog_Cycle_Title_New" , "Nouveau cycle" },
                    { "Lang_Dialog_Cycle_Title_Edit" , "Éditer le nom du cycle" },
                    { "Lang_Dialog_Cycle_Hint" , "Nom du cycle" },

                    { "Lang_Dialog_Palier_Title_New" , "Ajouter un palier" },
                    { "Lang_Dialog_Palier_Title_Edit" , "Éditer le palier" },
                    { "Lang_Dialog_Palier_Title_Delete" , "Supprimer le palier" },

                    { "Lang_Dialog_Probe_Title_Edit" , "Éditer la sonde" },
                    { "Lang_Dialog_Probe_Hint" , "Nom de la sonde" },

                    { "Lang_Dialog_SerialNotDetected_Title" , "Aucun four disponible" },
                    { "Lang_Dialog_SerialNotDetected_Ask" , "Lancer en mode hors connexion ?" },

                    { "Lang_Dialog_OpenNow" , "Souhaitez-vous ouvrir le fichier maintenant ?" },
                    { "Lang_Dialog_PreviewPrint" , "Aperçu avant impression" },

                    { "Lang_Window_HardwareDetect" , "Recherche du four en cours ..." },
                    { "Lang_Cycle_Probes" , "Sondes" },
                    { "Lang_Cycle_Probe" , "Sonde" },
                    { "Lang_Cycle_Probe_Internal" , "Sonde interne" },
                    { "Lang_Cycle_Probe_External" , "Sonde externe" },
                    { "Lang_Cycle_Probe_Reference" , "Sonde de référence" },
                    { "Lang_Cycle_Steps" , "Paliers" },
                    { "Lang_Cycle_Parameters" , "Paramètres" },
                    { "Lang_Cycle_Name" , "Nom" },
                    { "Lang_Cycle_Comment" , "Commentaire" },
                    { "Lang_Cycle_PreHeatTemp" , "Température de préchauffage" },
                    { "Lang_Cycle_FanTime" , "Temp de refroidissement" },
                    { "Lang_Cycle_Alloy" , "Alliage" },

                }
            },
            {
                "English",
                new Dictionary<string, string>()
                {
                    { "Lang_Error_Disconnected",  "Oven not connect" },
                    { "Lang_Error_Probes",  "Could not read probes" },
                    { "Lang_Error_Probes_Reference",  "The selected reference probe is not connected" },
                    { "Lang_Error_Probes_Reference_NotSupported",  "The selected reference probe is not supported by the oven" },
                    { "Lang_Error_StatusInfo",  "Can not read the state of the oven" },
                    { "Lang_Error_CycleInfo",  "Can not read cycle status" },
                    { "Lang_Error_CycleStart",  "Can not start cycle" },
                    { "Lang_Error_Step",  "Number of steps not supported by the oven" },
                    { "Lang_Error_OvenParameter",  "Can't set oven parameters" },
                    { "Lang_Error_NotSupported",  "Oven not support this function" },
                    { "Lang_Error_StepOverMax" , "Temperature too high. Value modified at the maximum possible temperature." },
                    { "Lang_Error_StepOverMin" , "Temperature too low. Value modified at minimum possible temperature." },

                    { "Lang_Generic_Model",  "Model" },
                    { "Lang_Generic_Stopped",  "Stopped" },
                    { "Lang_Generic_DoorOpen",  "Door open" },
                    { "Lang_Generic_Preheat",  "Preheating" },
                    { "Lang_Generic_Cooling",  "Cooling" },
                    { "Lang_Generic_Ready",  "Ready" },
                    { "Lang_Generic_Cycle",  "Cycle" },
                    { "Lang_Generic_End",  "End" },
                    { "Lang_Generic_Error" ,  "Error" },
                    { "Lang_Generic_Info" ,  "Information" },
                    { "Lang_Generic_Warning" ,  "Warning" },
                    { "Lang_Generic_Question" ,  "Question" },
                    { "Lang_Generic_Yes" ,  "Yes" },
                    { "Lang_Generic_No" ,  "No" },
                    { "Lang_Generic_Ok" ,  "Ok" },
                    { "Lang_Generic_Sure" ,  "Are you sure?" },
                    { "Lang_Generic_Cancel" ,  "Cancel" },
                    { "Lang_Generic_Next" ,  "Next" },
                    { "Lang_Generic_Previous" ,  "Previous" },
                    { "Lang_Generic_Second" ,  "Sec" },
                    { "Lang_Generic_Seconds" ,  "Seconds" },
                    { "Lang_Generic_Auto" ,  "Automatic" },
                    { "Lang_Generic_Manual" ,  "Manual" },
                    { "Lang_Generic_Celsius", "Celsius (°C)" },
                    { "Lang_Generic_Fahrenheit", "Fahrenheit (°F)" },
                    { "Lang_Generic_Kelvin", "Kelvin (K)" },
                    { "Lang_Generic_Celsius_Sign", "°C" },
                    { "Lang_Generic_Fahrenheit_Sign", "°F" },
                    { "Lang_Generic_Kelvin_Sign", "K" },

                    { "Lang_Menu_File" ,  "File" },
                    { "Lang_Menu_File_New" ,  "New" },
                    { "Lang_Menu_File_Open" ,  "Open" },
                    { "Lang_Menu_File_Close" ,  "Close" },
                    { "Lang_Menu_File_Save" ,  "Save" },
                    { "Lang_Menu_File_SaveAs" ,  "Save as" },
                    { "Lang_Menu_File_Print" ,  "Print" },
                    { "Lang_Menu_File_Export" ,  "Export" },
                    { "Lang_Menu_File_ExportPDF" ,  "PDF File (.pdf)" },
                    { "Lang_Menu_File_ExportCSV" ,  "EXCEL File (.csv)" },
                    { "Lang_Menu_File_ExportJPG" ,  "IMAGE File (.jpg)" },
                    { "Lang_Menu_File_Exit" ,  "Exit" },

                    { "Lang_Menu_View" ,  "View" },
                    { "Lang_Menu_View_LinearStep" ,  "Linear step" },
                    { "Lang_Menu_View_FullScreen" ,  "Fullscreen" },
                    { "Lang_Menu_View_Languages" ,  "Languages" },
                    { "Lang_Menu_View_Temperature" ,  "Temperature" },

                    { "Lang_Menu_Tools" ,  "Tools" },
                    { "Lang_Menu_Tools_DetectHardware" ,  "Detect connected oven" },
                    { "Lang_Menu_Tools_ProbesCalibration" ,  "Probes calibration" },
                    { "Lang_Menu_Tools_SerialLatency" ,  "Serial port latency" },
                    { "Lang_Menu_Tools_SerialCom" ,  "Oven serial port" },
                    { "Lang_Menu_Tools_EditAlloy" ,  "Edit custom alloys" },

                    { "Lang_Dialog_Cycle_Title_New" ,  "New cycle" },
                    { "Lang_Dialog_Cycle_Title_Edit" ,  "Edit cycle" },
                    { "Lang_Dialog_Cycle_Hint" ,  "Cycle name" },

                    { "Lang_Dialog_Palier_Title_New" ,  "Add new step" },
                    { "Lang_Dialog_Palier_Title_Edit" ,  "Edit step" },
                    { "Lang_Dialog_Palier_Title_Delete" ,  "Delete step" },

                    { "Lang_Dialog_Probe_Title_Edit" ,  "Edit probe name" },
                    { "Lang_Dialog_Probe_Hint" ,  "Probe name" },

                    { "Lang_Dialog_SerialNotDetected_Title",  "No oven connect available" },
                    { "Lang_Dialog_SerialNotDetected_Ask",  "Launch in Off-Connection mode ?" },

                    { "Lang_Dialog_OpenNow" ,  "Would you like to open the file now ?" },
                    { "Lang_Dialog_PreviewPrint" ,  "Print preview" },

                    { "Lang_Window_HardwareDetect",  "Oven search in progress ..." },
                    { "Lang_Cycle_Probes",  "Probes" },
                    { "Lang_Cycle_Probe",  "Probe" },
                    { "Lang_Cycle_Probe_Internal",  "Probe internal" },
                    { "Lang_Cycle_Probe_External",  "Probe external" },
                    { "Lang_Cycle_Probe_Reference",  "Reference probe" },
                    { "Lang_Cycle_Steps",  "Steps" },
                    { "Lang_Cycle_Parameters",  "Parameters" },
                    { "Lang_Cycle_Name",  "Name" },
                    { "Lang_Cycle_Comment",  "Comment" },
                    { "Lang_Cycle_PreHeatTemp",  "Preheating temperature" },
                    { "Lang_Cycle_FanTime",  "Cooling time" },
                    { "Lang_Cycle_Alloy", "Alloy" },

                }
            },
            {
                "Deutsch",
                new Dictionary<string, string>()
                {
                    { "Lang_Error_Disconnected",  "Ofen nicht verbinden" },
                    { "Lang_Error_Probes",  "Sonden konnten nicht gelesen werden" },
                    { "Lang_Error_Probes_Reference",  "Die ausgewählte Referenzsonde ist nicht angeschlossen" },
                    { "Lang_Error_Probes_Reference_NotSupported",  "Die ausgewählte Referenzsonde wird vom Ofen nicht unterstützt"},
                    { "Lang_Error_StatusInfo" , "Kann den Zustand des Ofens nicht ablesen" },
                    { "Lang_Error_CycleInfo" , "Zyklusstatus kann nicht gelesen werden" },
                    { "Lang_Error_CycleStart" , "Zyklus kann nicht gestartet werden" },
                    { "Lang_Error_Step" , "Anzahl der Schritte, die vom Ofen nicht unterstützt werden" },
                    { "Lang_Error_OvenParameter" , "Ofenparameter können nicht eingestellt werden" },
                    { "Lang_Error_NotSupported" , "Backofen unterstützt diese Funktion nicht" },
                    { "Lang_Error_StepOverMax" , "Temperatur zu hoch. Wert geändert bei der maximal möglichen Temperatur." },
                    { "Lang_Error_StepOverMin" , "Temperatur zu niedrig. Wert bei minimaler Temperatur geändert." },

                    { "Lang_Generic_Model",  "Modell" },
                    { "Lang_Generic_Stopped",  "Anschlag" },
                    { "Lang_Generic_DoorOpen",  "Hafen öffnen"},
                    { "Lang_Generic_Preheat",  "Warming" },
                    { "Lang_Generic_Cooling",  "Kühlung" },
                    { "Lang_Generic_Ready",  "Darlehen" },
                    { "Lang_Generic_Cycle",  "Zyklus" },
                    { "Lang_Generic_End",  "Ende" },
                    { "Lang_Generic_Error" ,  "Fehler" },
                    { "Lang_Generic_Info" ,  "Informationen" },
                    { "Lang_Generic_Warning" ,  "Aufmerksamkeit" },
                    { "Lang_Generic_Question" ,  "Frage" },
                    { "Lang_Generic_Yes" ,  "Ja" },
                    { "Lang_Generic_No" ,  "Nicht" },
                    { "Lang_Generic_Ok" ,  "Ok" },
                    { "Lang_Generic_Sure" ,  "Bist du sicher ?" },
                    { "Lang_Generic_Cancel" ,  "Stornieren" },
                    { "Lang_Generic_Next" ,  "Folgende" },
                    { "Lang_Generic_Previous" ,  "Früher" },
                    { "Lang_Generic_Second" ,  "Sekunde" },
                    { "Lang_Generic_Seconds" ,  "Sekunden" },
                    { "Lang_Generic_Auto" ,  "Automatisch" },
                    { "Lang_Generic_Manual" ,  "Handbuch" },
                    { "Lang_Generic_Celsius", "Celsius (°C)" },
                    { "Lang_Generic_Fahrenheit", "Fahrenheit (°F)" },
                    { "Lang_Generic_Kelvin", "Kelvin (K)" },
                    { "Lang_Generic_Celsius_Sign", "°C" },
                    { "Lang_Generic_Fahrenheit_Sign", "°F" },
                    { "Lang_Generic_Kelvin_Sign", "K" },

                    { "Lang_Menu_File" ,  "Datei" },
                    { "Lang_Menu_File_New" ,  "Neu" },
                    { "Lang_Menu_File_Open" ,  "Offen" },
                    { "Lang_Menu_File_Close" ,  "Schließen" },
                    { "Lang_Menu_File_Save" ,  "Speichern" },
                    { "Lang_Menu_File_SaveAs" ,  "Speichern unter" },
                    { "Lang_Menu_File_Print" ,  "Drucken" },
                    { "Lang_Menu_File_Export" ,  "Export" },
                    { "Lang_Menu_File_ExportPDF" ,  "PDF Datei (.pdf)" },
                    { "Lang_Menu_File_ExportCSV" ,  "Excel Datei (.csv)" },
                    { "Lang_Menu_File_ExportJPG" ,  "Bild Datei (.jpg)" },
                    { "Lang_Menu_File_Exit" ,  "Leave" },

                    { "Lang_Menu_View" ,  "Anzeige" },
                    { "Lang_Menu_View_LinearStep" ,  "Lineares Lager" },
                    { "Lang_Menu_View_FullScreen" ,  "Vollbild" },
                    { "Lang_Menu_View_Languages" ,  "Sprachen" },
                    { "Lang_Menu_View_Temperature" ,  "Temperatur" },

                    { "Lang_Menu_Tools" ,  "Werkzeuge" },
                    { "Lang_Menu_Tools_DetectHardware" ,  "Erkennen Sie einen angeschlossenen Backofen" },
                    { "Lang_Menu_Tools_ProbesCalibration" ,  "Kalibrierung der Sonden" },
                    { "Lang_Menu_Tools_SerialLatency" ,  "Latenz der seriellen Schnittstelle" },
                    { "Lang_Menu_Tools_SerialCom" ,  "Serielle Schnittstelle des Ofens" },
                    { "Lang_Menu_Tools_EditAlloy" ,  "Bearbeiten Sie benutzerdefinierte Legierungen" },

                    { "Lang_Dialog_Cycle_Title_New" ,  "Neuer Zyklus" },
                    { "Lang_Dialog_Cycle_Title_Edit" ,  "Bearbeiten Sie den Zyklusnamen" },
                    { "Lang_Dialog_Cycle_Hint" ,  "Zyklusname" },

                    { "Lang_Dialog_Palier_Title_New" ,  "Schritte hinzufügen" },
                    { "Lang_Dialog_Palier_Title_Edit" ,  "Schritt bearbeiten" },
                    { "Lang_Dialog_Palier_Title_Delete" ,  "Schritt löschen" },

                    { "Lang_Dialog_Probe_Title_Edit" ,  "Sonde bearbeiten" },
                    { "Lang_Dialog_Probe_Hint" ,  "Name der Sonde" },

                    { "Lang_Dialog_SerialNotDetected_Title",  "Kein Backofen vorhanden" },
                    { "Lang_Dialog_SerialNotDetected_Ask",  "Offline starten ?" },

                    { "Lang_Dialog_OpenNow" ,  "Möchten Sie die Datei jetzt öffnen ?" },
                    { "Lang_Dialog_PreviewPrint" ,  "Druckvorschau" },

                    { "Lang_Window_HardwareDetect",  "Im Ofen suchen ..." },
                    { "Lang_Cycle_Probes",  "Sonden" },
                    { "Lang_Cycle_Probe",  "Sonde" },
                    { "Lang_Cycle_Probe_Internal",  "Interne Sonde" },
                    { "Lang_Cycle_Probe_External",  "Externe Sonde" },
                    { "Lang_Cycle_Probe_Reference",  "Referenzsonde" },
                    { "Lang_Cycle_Steps",  "Schritte" },
                    { "Lang_Cycle_Parameters",  "Einstellungen" },
                    { "Lang_Cycle_Name",  "Name" },
                    { "Lang_Cycle_Comment",  "Kommentar" },
                    { "Lang_Cycle_PreHeatTemp",  "Vorwärmtemperatur" },
                    { "Lang_Cycle_FanTime",  "Abkühlzeit" },
                    { "Lang_Cycle_Alloy",  "Legierung" },

                }
            },
            {
                "Español",
                new Dictionary<string, string>()
                {
                    { "Lang_Error_Disconnected", "Horno no conectado" },
                    { "Lang_Error_Probes", "No se pudieron leer las sondas" },
                    { "Lang_Error_Probes_Reference", "La sonda de referencia seleccionada no está conectada" },
                    { "Lang_Error_Probes_Reference_NotSupported", "La sonda de referencia seleccionada no es compatible con el horno." },
                    { "Lang_Error_StatusInfo", "No se puede leer el estado del horno." },
                    { "Lang_Error_CycleInfo", "No se puede leer el estado del ciclo" },
                    { "Lang_Error_CycleStart", "No se puede iniciar el ciclo." },
                    { "Lang_Error_Step", "Número de pasos no admitidos por el horno." },
                    { "Lang_Error_OvenParameter", "No se pueden configurar los parámetros del horno." },
                    { "Lang_Error_NotSupported", "El horno no admite esta función" },
                    { "Lang_Error_StepOverMax" , "Temperatura demasiado alta. Valor modificado a la máxima temperatura posible."},
                    { "Lang_Error_StepOverMin" , "Temperatura demasiado baja. Valor modificado a la mínima temperatura posible."},


                    { "Lang_Generic_Model", "Modelo" },
                    { "Lang_Generic_Stopped", "Detenido" },
                    { "Lang_Generic_DoorOpen", "Puerta abierta" },
                    { "Lang_Generic_Preheat", "Precalentamiento" },
                    { "Lang_Generic_Cooling", "Enfriamiento" },
                    { "Lang_Generic_Ready", "Listo" },
                    { "Lang_Generic_Cycle", "Ciclo" },
                    { "Lang_Generic_End", "Fin" },
                    { "Lang_Generic_Error", "Error" },
                    { "Lang_Generic_Info", "Información" },
                    { "Lang_Generic_Warning", "Advertencia" },
                    { "Lang_Generic_Question", "Pregunta" },
                    { "Lang_Generic_Yes", "Sí" },
                    { "Lang_Generic_No", "No" },
                    { "Lang_Generic_Ok", "Okay" },
                    { "Lang_Generic_Sure", "Está usted seguro ?" },
                    { "Lang_Generic_Cancel", "Cancelar" },
                    { "Lang_Generic_Next", "Próximo" },
                    { "Lang_Generic_Previous", "Anterior" },
                    { "Lang_Generic_Second", "Segundo" },
                    { "Lang_Generic_Seconds", "Segundos" },
                    { "Lang_Generic_Auto", "Automático" },
                    { "Lang_Generic_Manual", "Manual" },
                    { "Lang_Generic_Celsius", "Celsius (°C)" },
                    { "Lang_Generic_Fahrenheit", "Fahrenheit (°F)" },
                    { "Lang_Generic_Kelvin", "Kelvin (K)" },
                    { "Lang_Generic_Celsius_Sign", "°C" },
                    { "Lang_Generic_Fahrenheit_Sign", "°F" },
                    { "Lang_Generic_Kelvin_Sign", "K" },

                    { "Lang_Menu_File", "Fichero" },
                    { "Lang_Menu_File_New", "Nuevo" },
                    { "Lang_Menu_File_Open", "Abrir" },
                    { "Lang_Menu_File_Close", "Cerrar" },
                    { "Lang_Menu_File_Save", "Guardar" },
                    { "Lang_Menu_File_SaveAs", "Guardar bajo" },
                    { "Lang_Menu_File_Print", "Impresión" },
                    { "Lang_Menu_File_Export", "Exportar" },
                    { "Lang_Menu_File_ExportPDF", "Fichero PDF (.pdf)" },
                    { "Lang_Menu_File_ExportCSV", "Fichero EXCEL (.csv)" },
                    { "Lang_Menu_File_ExportJPG", "Fichero IMAGEN (.jpg)" },
                    { "Lang_Menu_File_Exit", "Salir" },

                    { "Lang_Menu_View", "Visualización" },
                    { "Lang_Menu_View_LinearStep", "Paso lineal" },
                    { "Lang_Menu_View_FullScreen", "Pantalla completa" },
                    { "Lang_Menu_View_Languages", "Idiomas" },
                    { "Lang_Menu_View_Temperature", "Temperatura" },

                    { "Lang_Menu_Tools", "Herramientas" },
                    { "Lang_Menu_Tools_DetectHardware", "Detectar horno conectado" },
                    { "Lang_Menu_Tools_ProbesCalibration", "Calibración de sondas" },
                    { "Lang_Menu_Tools_SerialLatency", "Latencia del puerto serie" },
                    { "Lang_Menu_Tools_SerialCom", "Puerto serial del horno" },
                    { "Lang_Menu_Tools_EditAlloy", "Editar aleaciones personalizadas" },

                    { "Lang_Dialog_Cycle_Title_New", "Nuevo ciclo" },
                    { "Lang_Dialog_Cycle_Title_Edit", "Editar ciclo" },
                    { "Lang_Dialog_Cycle_Hint", "Nombre del ciclo" },

                    { "Lang_Dialog_Palier_Title_New", "Agregar nuevo paso" },
                    { "Lang_Dialog_Palier_Title_Edit", "Editar paso" },
                    { "Lang_Dialog_Palier_Title_Delete", "Eliminar paso" },

                    { "Lang_Dialog_Probe_Title_Edit", "Editar nombre de la sonda" },
                    { "Lang_Dialog_Probe_Hint", "Nombre de la sonda" },

                    { "Lang_Dialog_SerialNotDetected_Title", "No hay horno conectado disponible" },
                    { "Lang_Dialog_SerialNotDetected_Ask", "¿Iniciar en modo sin conexión?" },

                    { "Lang_Dialog_OpenNow", "¿Desea abrir el archivo ahora?" },
                    { "Lang_Dialog_PreviewPrint", "Vista previa de impresión" },

                    { "Lang_Window_HardwareDetect", "Búsqueda de horno en progreso ..." },
                    { "Lang_Cycle_Probes", "Sondas" },
                    { "Lang_Cycle_Probe", "Sonda" },
                    { "Lang_Cycle_Probe_Internal", "Sonda interna" },
                    { "Lang_Cycle_Probe_External", "Sonda externa" },
                    { "Lang_Cycle_Probe_Reference", "Sonda de referencia" },
                    { "Lang_Cycle_Steps", "Pasos" },
                    { "Lang_Cycle_Parameters", "Parámetros" },
                    { "Lang_Cycle_Name", "Nombre" },
                    { "Lang_Cycle_Comment", "Comentario" },
                    { "Lang_Cycle_PreHeatTemp", "Temperatura de precalentamiento" },
                    { "Lang_Cycle_FanTime", "Tiempo de enfriamiento" },
                    { "Lang_Cycle_Alloy", "Aleación" },

                }
            },
                        {
                "Nederlands",
                new Dictionary<string, string>()
                {
                    { "Lang_Error_Disconnected", "Oven niet aangesloten" },
                    { "Lang_Error_Probes", "Kon sondes niet lezen" },
                    { "Lang_Error_Probes_Reference", "De geselecteerde referentiesonde is niet aangesloten" },
                    { "Lang_Error_Probes_Reference_NotSupported", "De geselecteerde referentiesonde wordt niet ondersteund door de oven" },
                    { "Lang_Error_StatusInfo", "Kan de toestand van de oven niet lezen" },
                    { "Lang_Error_CycleInfo", "Kan cyclusstatus niet lezen" },
                    { "Lang_Error_CycleStart", "Kan cyclus niet starten" },
                    { "Lang_Error_Step", "Aantal stappen niet ondersteund door de oven" },
                    { "Lang_Error_OvenParameter", "Kan geen ovenparameters instellen" },
                    { "Lang_Error_NotSupported", "Oven ondersteunt deze functie niet" },
                    { "Lang_Error_StepOverMax" , "Temperatuur te hoog. Waarde gewijzigd bij de maximaal mogelijke temperatuur." },
                    { "Lang_Error_StepOverMin" , "Temperatuur te laag. Waarde gewijzigd bij minimaal mogelijke temperatuur." },

                    { "Lang_Generic_Model", "Model" },
                    { "Lang_Generic_Stopped", "Gestopt" },
                    { "Lang_Generic_DoorOpen", "Deur open" },
                    { "Lang_Generic_Preheat", "Voorverwarming" },
                    { "Lang_Generic_Cooling", "Koeling" },
                    { "Lang_Generic_Ready", "Klaar" },
                    { "Lang_Generic_Cycle", "Cyclus" },
                    { "Lang_Generic_End", "Einde" },
                    { "Lang_Generic_Error", "Fout" },
                    { "Lang_Generic_Info", "Informatie" },
                    { "Lang_Generic_Warning", "Waarschuwing" },
                    { "Lang_Generic_Question", "Vraag" },
                    { "Lang_Generic_Yes", "Ja" },
                    { "Lang_Generic_No", "Nee" },
                    { "Lang_Generic_Ok", "Ok" },
                    { "Lang_Generic_Sure", "Weet je het zeker ?" },
                    { "Lang_Generic_Cancel", "Annuleer" },
                    { "Lang_Generic_Next", "Volgende" },
                    { "Lang_Generic_Previous", "Voorgaand" },
                    { "Lang_Generic_Second", "Seconde" },
                    { "Lang_Generic_Seconds", "Seconden" },
                    { "Lang_Generic_Auto", "Automatisch" },
                    { "Lang_Generic_Manual", "Handleiding" },
                    { "Lang_Generic_Celsius", "Celsius (°C)" },
                    { "Lang_Generic_Fahrenheit", "Fahrenheit (°F)" },
                    { "Lang_Generic_Kelvin", "Kelvin (K)" },
                    { "Lang_Generic_Celsius_Sign", "°C" },
                    { "Lang_Generic_Fahrenheit_Sign", "°F" },
                    { "Lang_Generic_Kelvin_Sign", "K" },

                    { "Lang_Menu_File", "File" },
                    { "Lang_Menu_File_New", "Nieuw" },
                    { "Lang_Menu_File_Open", "Open" },
                    { "Lang_Menu_File_Close", "Dichtbij" },
                    { "Lang_Menu_File_Save", "Opslaan" },
                    { "Lang_Menu_File_SaveAs", "Opslaan als" },
                    { "Lang_Menu_File_Print", "Afdrukken" },
                    { "Lang_Menu_File_Export", "Exporteren" },
                    { "Lang_Menu_File_ExportPDF", "PDF File (.pdf)" },
                    { "Lang_Menu_File_ExportCSV", "EXCEL File (.csv)" },
                    { "Lang_Menu_File_ExportJPG", "IMAGE File (.jpg)" },
                    { "Lang_Menu_File_Exit", "Uitgang" },

                    { "Lang_Menu_View", "Uitzicht" },
                    { "Lang_Menu_View_LinearStep", "Lineaire stap" },
                    { "Lang_Menu_View_FullScreen", "Volledig scherm" },
                    { "Lang_Menu_View_Languages", "Talen" },
                    { "Lang_Menu_View_Temperature", "Temperatuur" },

                    { "Lang_Menu_Tools", "Gereedschap" },
                    { "Lang_Menu_Tools_DetectHardware", "Detecteer de aangesloten oven" },
                    { "Lang_Menu_Tools_ProbesCalibration", "Sondekalibratie" },
                    { "Lang_Menu_Tools_SerialLatency", "Latentie van de seriële poort" },
                    { "Lang_Menu_Tools_SerialCom", "Oven seriële poort" },
                    { "Lang_Menu_Tools_EditAlloy", "Bewerk aangepaste legeringen" },

                    { "Lang_Dialog_Cycle_Title_New", "Nieuwe cyclus" },
                    { "Lang_Dialog_Cycle_Title_Edit", "Bewerk cyclus" },
                    { "Lang_Dialog_Cycle_Hint", "Cyclusnaam" },

                    { "Lang_Dialog_Palier_Title_New", "Nieuwe stap toevoegen" },
                    { "Lang_Dialog_Palier_Title_Edit", "Bewerk stap" },
                    { "Lang_Dialog_Palier_Title_Delete", "Stap verwijderen" },

                    { "Lang_Dialog_Probe_Title_Edit", "Bewerk de sondenaam" },
                    { "Lang_Dialog_Probe_Hint", "Naam van de sonde" },

                    { "Lang_Dialog_SerialNotDetected_Title", "Geen ovenaansluiting beschikbaar" },
                    { "Lang_Dialog_SerialNotDetected_Ask", "Starten in de modus Off-Connection ?" },

                    { "Lang_Dialog_OpenNow", "WWilt u het bestand nu openen ?" },
                    { "Lang_Dialog_PreviewPrint", "Afdrukvoorbeeld" },

                    { "Lang_Window_HardwareDetect", "Bezig met zoeken naar oven ..." },
                    { "Lang_Cycle_Probes", "Sondes" },
                    { "Lang_Cycle_Probe", "Sonde" },
                    { "Lang_Cycle_Probe_Internal", "Sonde intern" },
                    { "Lang_Cycle_Probe_External", "Sonde extern" },
                    { "Lang_Cycle_Probe_Reference", "Referentie sonde" },
                    { "Lang_Cycle_Steps", "Stappen" },
                    { "Lang_Cycle_Parameters", "Parameters" },
                    { "Lang_Cycle_Name", "Naam" },
                    { "Lang_Cycle_Comment", "Commentaar" },
                    { "Lang_Cycle_PreHeatTemp", "Voorverwarmen temperatuur" },
                    { "Lang_Cycle_FanTime", "Duur afkoeling" },
                    { "Lang_Cycle_Alloy", "Legering" },

                }
            },
                        {
                "Svenska",
                new Dictionary<string, string>()
                {
                    { "Lang_Error_Disconnected", "Ugn inte anslut" },
                    { "Lang_Error_Probes", "Kunde inte läsa sonder" },
                    { "Lang_Error_Probes_Reference", "Den valda referenssonden är inte ansluten" },
                    { "Lang_Error_Probes_Reference_NotSupported", "Den valda referenssonden stöds inte av ugnen" },
                    { "Lang_Error_StatusInfo", "Kan inte läsa ugnens tillstånd" },
                    { "Lang_Error_CycleInfo", "Kan inte läsa cykelstatus" },
                    { "Lang_Error_CycleStart", "Kan inte starta cykeln" },
                    { "Lang_Error_Step", "Antal steg som inte stöds av ugnen" },
                    { "Lang_Error_OvenParameter", "Det går inte att ställa in ugnsparametrar" },
                    { "Lang_Error_NotSupported", "Ugnen stöder inte denna funktion" },
                    { "Lang_Error_StepOverMax" , "För hög temperatur. Värde modifierat vid högsta möjliga temperatur." },
                    { "Lang_Error_StepOverMin" , "För låg temperatur. Värde modifierat vid lägsta möjliga temperatur." },

                    { "Lang_Generic_Model", "Modell" },
                    { "Lang_Generic_Stopped", "Stoppad" },
                    { "Lang_Generic_DoorOpen", "Dörr öppen" },
                    { "Lang_Generic_Preheat", "Förvärmning" },
                    { "Lang_Generic_Cooling", "Kyl" },
                    { "Lang_Generic_Ready", "Redo" },
                    { "Lang_Generic_Cycle", "Cykel" },
                    { "Lang_Generic_End", "Slutet" },
                    { "Lang_Generic_Error", "Fel" },
                    { "Lang_Generic_Info", "Information" },
                    { "Lang_Generic_Warning", "Varning" },
                    { "Lang_Generic_Question", "Fråga" },
                    { "Lang_Generic_Yes", "Ja" },
                    { "Lang_Generic_No", "Nej" },
                    { "Lang_Generic_Ok", "Ok" },
                    { "Lang_Generic_Sure", "Är du säker ?" },
                    { "Lang_Generic_Cancel", "Avbryt" },
                    { "Lang_Generic_Next", "Nästa" },
                    { "Lang_Generic_Previous", "Tidigare" },
                    { "Lang_Generic_Second", "Sekund" },
                    { "Lang_Generic_Seconds", "Sekunder" },
                    { "Lang_Generic_Auto", "Automatique" },
                    { "Lang_Generic_Manual", "Manuell" },
                    { "Lang_Generic_Celsius", "Celsius (°C)" },
                    { "Lang_Generic_Fahrenheit", "Fahrenheit (°F)" },
                    { "Lang_Generic_Kelvin", "Kelvin (K)" },
                    { "Lang_Generic_Celsius_Sign", "°C" },
                    { "Lang_Generic_Fahrenheit_Sign", "°F" },
                    { "Lang_Generic_Kelvin_Sign", "K" },

                    { "Lang_Menu_File", "Fil" },
                    { "Lang_Menu_File_New", "Ny" },
                    { "Lang_Menu_File_Open", "Öppen" },
                    { "Lang_Menu_File_Close", "Stänga" },
                    { "Lang_Menu_File_Save", "Spara" },
                    { "Lang_Menu_File_SaveAs", "Spara som" },
                    { "Lang_Menu_File_Print", "Skriva ut" },
                    { "Lang_Menu_File_Export", "Exportera" },
                    { "Lang_Menu_File_ExportPDF", "PDF Fil (.pdf)" },
                    { "Lang_Menu_File_ExportCSV", "EXCEL Fil (.csv)" },
                    { "Lang_Menu_File_ExportJPG", "IMAGE Fil (.jpg)" },
                    { "Lang_Menu_File_Exit", "Utgång" },

                    { "Lang_Menu_View", "Se" },
                    { "Lang_Menu_View_LinearStep", "Linjärt steg" },
                    { "Lang_Menu_View_FullScreen", "Fullskärm" },
                    { "Lang_Menu_View_Languages", "Språk" },
                    { "Lang_Menu_View_Temperature", "Temperatur" },

                    { "Lang_Menu_Tools", "Verktyg" },
                    { "Lang_Menu_Tools_DetectHardware", "Upptäck ansluten ugn" },
                    { "Lang_Menu_Tools_ProbesCalibration", "Söker kalibrering" },
                    { "Lang_Menu_Tools_SerialLatency", "Seriell port latens" },
                    { "Lang_Menu_Tools_SerialCom", "Ugnens seriella port" },
                    { "Lang_Menu_Tools_EditAlloy", "Redigera anpassade legeringar" },

                    { "Lang_Dialog_Cycle_Title_New", "Ny cykel" },
                    { "Lang_Dialog_Cycle_Title_Edit", "Redigera cykel" },
                    { "Lang_Dialog_Cycle_Hint", "Cykelnamn" },

                    { "Lang_Dialog_Palier_Title_New", "Lägg till steg" },
                    { "Lang_Dialog_Palier_Title_Edit", "Redigera steg" },
                    { "Lang_Dialog_Palier_Title_Delete", "Ta bort steg" },

                    { "Lang_Dialog_Probe_Title_Edit", "Redigera sondens namn" },
                    { "Lang_Dialog_Probe_Hint", "Probenamn" },

                    { "Lang_Dialog_SerialNotDetected_Title", "Ingen ugnsanslutning tillgänglig" },
                    { "Lang_Dialog_SerialNotDetected_Ask", "Starta i läget Off-Connection ?" },

                    { "Lang_Dialog_OpenNow", "Vill du öppna filen nu?" },
                    { "Lang_Dialog_PreviewPrint", "Förhandsgranskning" },

                    { "Lang_Window_HardwareDetect", "Pågående ugnsökning ..." },
                    { "Lang_Cycle_Probes", "Sonder" },
                    { "Lang_Cycle_Probe", "Sond" },
                    { "Lang_Cycle_Probe_Internal", "Sond intern" },
                    { "Lang_Cycle_Probe_External", "Sond externt" },
                    { "Lang_Cycle_Probe_Reference", "Referenssond" },
                    { "Lang_Cycle_Steps", "Steg" },
                    { "Lang_Cycle_Parameters", "Parametrar" },
                    { "Lang_Cycle_Name", "Namn" },
                    { "Lang_Cycle_Comment", "Kommentar" },
                    { "Lang_Cycle_PreHeatTemp", "Förvärmningstemperatur" },
                    { "Lang_Cycle_FanTime", "Kyltid" },
                    { "Lang_Cycle_Alloy", "Legering" },

                }
            },
                        {
                "Český",
                new Dictionary<string, string>()
                {
                    { "Lang_Error_Disconnected", "Trouba není připojena" },
                    { "Lang_Error_Probes", "Nelze číst sondy" },
                    { "Lang_Error_Probes_Reference", "Vybraná referenční sonda není připojena" },
                    { "Lang_Error_Probes_Reference_NotSupported", "Vybraná referenční sonda není troubou podporována" },
                    { "Lang_Error_StatusInfo", "Nelze přečíst stav trouby" },
                    { "Lang_Error_CycleInfo", "Nelze přečíst stav cyklu" },
                    { "Lang_Error_CycleStart", "Nelze spustit cyklus" },
                    { "Lang_Error_Step", "Počet kroků, které trouba nepodporuje" },
                    { "Lang_Error_OvenParameter", "Nelze nastavit parametry trouby" },
                    { "Lang_Error_NotSupported", "Tuto funkci nepodporuje trouba" },
                    { "Lang_Error_StepOverMax" , "Teplota je příliš vysoká. Hodnota změněna při maximální možné teplotě." },
                    { "Lang_Error_StepOverMin" , "Teplota je příliš nízká. Hodnota změněna při minimální možné teplotě." },

                    { "Lang_Generic_Model", "Modelka" },
                    { "Lang_Generic_Stopped", "Zastavil" },
                    { "Lang_Generic_DoorOpen", "Dveře otevřené" },
                    { "Lang_Generic_Preheat", "Předehřívání" },
                    { "Lang_Generic_Cooling", "Chlazení" },
                    { "Lang_Generic_Ready", "Připraveno" },
                    { "Lang_Generic_Cycle", "Cyklus" },
                    { "Lang_Generic_End", "Konec" },
                    { "Lang_Generic_Error", "Chyba" },
                    { "Lang_Generic_Info", "Informace" },
                    { "Lang_Generic_Warning", "Varování" },
                    { "Lang_Generic_Question", "Otázka" },
                    { "Lang_Generic_Yes", "Ano" },
                    { "Lang_Generic_No", "Ne" },
                    { "Lang_Generic_Ok", "Ok" },
                    { "Lang_Generic_Sure", "Jsi si jistá ?" },
                    { "Lang_Generic_Cancel", "Zrušení" },
                    { "Lang_Generic_Next", "Další" },
                    { "Lang_Generic_Previous", "Předchozí" },
                    { "Lang_Generic_Second", "Sekunda" },
                    { "Lang_Generic_Seconds", "Sekundy" },
                    { "Lang_Generic_Auto", "Automat" },
                    { "Lang_Generic_Manual", "Manuál" },
                    { "Lang_Generic_Celsius", "Celsius (°C)" },
                    { "Lang_Generic_Fahrenheit", "Fahrenheit (°F)" },
                    { "Lang_Generic_Kelvin", "Kelvin (K)" },
                    { "Lang_Generic_Celsius_Sign", "°C" },
                    { "Lang_Generic_Fahrenheit_Sign", "°F" },
                    { "Lang_Generic_Kelvin_Sign", "K" },

                    { "Lang_Menu_File", "Soubor" },
                    { "Lang_Menu_File_New", "Nový" },
                    { "Lang_Menu_File_Open", "Otevřeno" },
                    { "Lang_Menu_File_Close", "Zavřít" },
                    { "Lang_Menu_File_Save", "Uložit" },
                    { "Lang_Menu_File_SaveAs", "Uložit jako" },
                    { "Lang_Menu_File_Print", "Vytisknout" },
                    { "Lang_Menu_File_Export", "Vývozní" },
                    { "Lang_Menu_File_ExportPDF", "Soubor PDF (.pdf)" },
                    { "Lang_Menu_File_ExportCSV", "Soubor EXCEL (.csv)" },
                    { "Lang_Menu_File_ExportJPG", "Soubor OBRAZ (.jpg)" },
                    { "Lang_Menu_File_Exit", "Výstup" },

                    { "Lang_Menu_View", "Pohled" },
                    { "Lang_Menu_View_LinearStep", "Lineární krok" },
                    { "Lang_Menu_View_FullScreen", "Celá obrazovka" },
                    { "Lang_Menu_View_Languages", "Jazyky" },
                    { "Lang_Menu_View_Temperature", "Teplota" },

                    { "Lang_Menu_Tools", "Nástroje" },
                    { "Lang_Menu_Tools_DetectHardware", "Detekujte připojenou troubu" },
                    { "Lang_Menu_Tools_ProbesCalibration", "Kalibrace sond" },
                    { "Lang_Menu_Tools_SerialLatency", "Latence sériového portu" },
                    { "Lang_Menu_Tools_SerialCom", "Sériový port trouby" },
                    { "Lang_Menu_Tools_EditAlloy", "Upravte vlastní slitiny" },

                    { "Lang_Dialog_Cycle_Title_New", "Nový cyklus" },
                    { "Lang_Dialog_Cycle_Title_Edit", "Editační cyklus" },
                    { "Lang_Dialog_Cycle_Hint", "Název cyklu" },

                    { "Lang_Dialog_Palier_Title_New", "Přidat nový krok" },
                    { "Lang_Dialog_Palier_Title_Edit", "Upravit krok" },
                    { "Lang_Dialog_Palier_Title_Delete", "Smazat krok" },

                    { "Lang_Dialog_Probe_Title_Edit", "Upravit název sondy" },
                    { "Lang_Dialog_Probe_Hint", "Název sondy" },

                    { "Lang_Dialog_SerialNotDetected_Title", "K dispozici není připojení k troubě" },
                    { "Lang_Dialog_SerialNotDetected_Ask", "Spouštět v režimu Off-Connection?" },

                    { "Lang_Dialog_OpenNow", "Chcete nyní soubor otevřít ?" },
                    { "Lang_Dialog_PreviewPrint", "Náhled před tiskem" },

                    { "Lang_Window_HardwareDetect", "Probíhá vyhledávání trouby ..." },
                    { "Lang_Cycle_Probes", "Sondy" },
                    { "Lang_Cycle_Probe", "Sonda" },
                    { "Lang_Cycle_Probe_Internal", "Sonda vnitřní" },
                    { "Lang_Cycle_Probe_External", "Sondy externí" },
                    { "Lang_Cycle_Probe_Reference", "Referenční sonda" },
                    { "Lang_Cycle_Steps", "Kroky" },
                    { "Lang_Cycle_Parameters", "Parametry" },
                    { "Lang_Cycle_Name", "Název" },
                    { "Lang_Cycle_Comment", "Komentář" },
                    { "Lang_Cycle_PreHeatTemp", "Předehřívací teplota" },
                    { "Lang_Cycle_FanTime", "Čas chlazení" },
                    { "Lang_Cycle_Alloy", "Slitina" },

                }
            },
            {
                "Pусский",
                new Dictionary<string, string>()
                {
                    { "Lang_Error_Disconnected", "Печь не подключается" },
                    { "Lang_Error_Probes", "Не удалось прочитать зонды" },
                    { "Lang_Error_Probes_Reference", "Выбранный эталонный датчик не подключен" },
                    { "Lang_Error_Probes_Reference_NotSupported", "Выбранный эталонный датчик не поддерживается печью" },
                    { "Lang_Error_StatusInfo", "Не могу прочитать состояние печи" },
                    { "Lang_Error_CycleInfo", "Не могу прочитать статус цикла" },
                    { "Lang_Error_CycleStart", "Не может начать цикл" },
                    { "Lang_Error_Step", "Количество ступеней, не поддерживаемых духовкой" },
                    { "Lang_Error_OvenParameter", "Не могу установить параметры духовки" },
                    { "Lang_Error_NotSupported", "Печь не поддерживает эту функцию" },
                    { "Lang_Error_StepOverMax" , "Слишком высокая температура. Значение изменено при максимально возможной температуре." },
                    { "Lang_Error_StepOverMin" , "Слишком низкая температура. Значение изменено при минимально возможной температуре." },

                    { "Lang_Generic_Model" , "Mодель" },
                    { "Lang_Generic_Stopped" , "Остановился" },
                    { "Lang_Generic_DoorOpen" , "Открытая дверь" },
                    { "Lang_Generic_Preheat" , "Предварительный нагрев" },
                    { "Lang_Generic_Cooling" , "Охлаждение" },
                    { "Lang_Generic_Ready" , "готовы" },
                    { "Lang_Generic_Cycle" , "Цикл" },
                    { "Lang_Generic_End" , "Конец" },
                    { "Lang_Generic_Error" , "Oшибка" },
                    { "Lang_Generic_Info" , "Информация" },
                    { "Lang_Generic_Warning" , "Предупреждение" },
                    { "Lang_Generic_Question" , "Вопрос" },
                    { "Lang_Generic_Yes" , "да" },
                    { "Lang_Generic_No" , "нет" },
                    { "Lang_Generic_Ok" , "Хорошо" },
                    { "Lang_Generic_Sure" , "Уверены ли вы ?" },
                    { "Lang_Generic_Cancel" , "Отмена" },
                    { "Lang_Generic_Next" , "следующий" },
                    { "Lang_Generic_Previous" , "предыдущий" },
                    { "Lang_Generic_Second" , "второй" },
                    { "Lang_Generic_Seconds" , "секунд" },
                    { "Lang_Generic_Auto" , "Автоматический" },
                    { "Lang_Generic_Manual" , "Мануэль" },
                    { "Lang_Generic_Celsius" , "Celsius (°C)" },
                    { "Lang_Generic_Fahrenheit" , "Fahrenheit (°F)" },
                    { "Lang_Generic_Kelvin" , "Kelvin (K)" },
                    { "Lang_Generic_Celsius_Sign" , "°C" },
                    { "Lang_Generic_Fahrenheit_Sign" , "°F" },
                    { "Lang_Generic_Kelvin_Sign" , "K" },

                    { "Lang_Menu_File" , "файл" },
                    { "Lang_Menu_File_New" , "новый" },
                    { "Lang_Menu_File_Open" , "открытый" },
                    { "Lang_Menu_File_Close" , "близко" },
                    { "Lang_Menu_File_Save" , "cохранить" },
                    { "Lang_Menu_File_SaveAs" , "cохранить как" },
                    { "Lang_Menu_File_Print" , "печать" },
                    { "Lang_Menu_File_Export" , "экспорт" },
                    { "Lang_Menu_File_ExportPDF" , "PDF файл (.pdf)" },
                    { "Lang_Menu_File_ExportCSV" , "EXCEL файл (.csv)" },
                    { "Lang_Menu_File_ExportJPG" , "ОБРАЗ файл (.jpg)" },
                    { "Lang_Menu_File_Exit" , "Выход" },

                    { "Lang_Menu_View" , "Посмотреть" },
                    { "Lang_Menu_View_LinearStep" , "Линейный шаг" },
                    { "Lang_Menu_View_FullScreen" , "Полноэкранный" },
                    { "Lang_Menu_View_Languages" , "Языки" },
                    { "Lang_Menu_View_Temperature" , "температура" },

                    { "Lang_Menu_Tools" , "инструменты" },
                    { "Lang_Menu_Tools_DetectHardware" , "Определить подключенную духовку" },
                    { "Lang_Menu_Tools_ProbesCalibration" , "Калибровка зондов" },
                    { "Lang_Menu_Tools_SerialLatency" , "задержка последовательного порта" },
                    { "Lang_Menu_Tools_SerialCom" , "Последовательный порт печи" },
                    { "Lang_Menu_Tools_EditAlloy" , "Редактировать нестандартные сплавы" },

                    { "Lang_Dialog_Cycle_Title_New" , "Новый цикл" },
                    { "Lang_Dialog_Cycle_Title_Edit" , "Изменить цикл" },
                    { "Lang_Dialog_Cycle_Hint" , "Название цикла" },

                    { "Lang_Dialog_Palier_Title_New" , "Добавить новый шаг" },
                    { "Lang_Dialog_Palier_Title_Edit" , "Изменить шаг" },
                    { "Lang_Dialog_Palier_Title_Delete" , "Удалить шаг" },

                    { "Lang_Dialog_Probe_Title_Edit" , "Изменить имя зонда" },
                    { "Lang_Dialog_Probe_Hint" , "Имя зонда" },

                    { "Lang_Dialog_SerialNotDetected_Title" , "Нет подключения к духовке" },
                    { "Lang_Dialog_SerialNotDetected_Ask" , "Запустить в режиме Off-Connection ?" },

                    { "Lang_Dialog_OpenNow" , "Хотите открыть файл сейчас ?" },
                    { "Lang_Dialog_PreviewPrint" , "Предварительный просмотр печати" },

                    { "Lang_Window_HardwareDetect" , "Идет поиск печи ..." },
                    { "Lang_Cycle_Probes" , "зонды" },
                    { "Lang_Cycle_Probe" , "зонд" },
                    { "Lang_Cycle_Probe_Internal" , "Зонд внутренний" },
                    { "Lang_Cycle_Probe_External" , "Зонд внешний" },
                    { "Lang_Cycle_Probe_Reference" , "Контрольный зонд" },
                    { "Lang_Cycle_Steps" , "меры" },
                    { "Lang_Cycle_Parameters" , "параметры" },
                    { "Lang_Cycle_Name" , "название" },
                    { "Lang_Cycle_Comment" , "Комментарий" },
                    { "Lang_Cycle_PreHeatTemp" , "Температура подогрева" },
                    { "Lang_Cycle_FanTime" , "Время охлаждения" },
                    { "Lang_Cycle_Alloy" , "Cплав" },
                }
            },
        };

        /// <summary>
        /// Alloy names mapped to a temperature in degrees Celsius. The static constructor fills it
        /// with the built-in list and then adds entries from alloys.conf. The public alloy getters
        /// convert the stored number to the chosen unit before returning it.
        /// </summary>
        private static Dictionary<string, double> _alloy;
        /// <summary>
        /// Probe indexes 0 to 3 have fixed colours. GetProbeColor returns white for any other
        /// index.
        /// </summary>
        private static Dictionary<int, SolidColorBrush> _probe_color;

        /// <summary>
        /// Lowest latency the SerialLatency getter will return. A stored value below it is replaced
        /// by this number and written back to the settings.
        /// </summary>
        public static int SerialLatencyMin = 20;
        /// <summary>
        /// Upper latency bound offered to callers. The clamping inside SerialLatency applies only
        /// the lower bound.
        /// </summary>
        public static int SerialLatencyMax = 100;

        /// <summary>
        /// The steps run in a fixed order. Settings are loaded before anything calls GetValue, and
        /// built-in alloys are added before the file is read, so a file line that repeats a
        /// built-in name is ignored rather than replacing the built-in value. The file reading
        /// catches its own exceptions, so a bad or unreadable file still leaves Conf usable. An
        /// exception escaping this constructor would instead surface as TypeInitializationException
        /// on every later access to Conf.
        /// </summary>
        static Conf()
        {
            // Switches the current input language to the layout registered for the fr-FR culture.
            // This runs before any setting is read.
            System.Windows.Forms.InputLanguage.CurrentInputLanguage = System.Windows.Forms.InputLanguage.FromCulture(new System.Globalization.CultureInfo("fr-FR"));

            // Holds the raw registry value between the assignment inside the if condition and the
            // else branch that uses it.
            object tmpValRegistry = null;
            // For each default key, a value already in the registry wins. Otherwise the default is
            // written to the registry, so it is there on the next start, and is copied into
            // CURRENT. Registry values whose names are not DEFAULT keys are never read. Writing
            // into CURRENT while looping over DEFAULT's keys is allowed because they are different
            // dictionaries.
            foreach (string key in _config_dic["DEFAULT"].Keys)
                if (( tmpValRegistry = _rkeyStorage.GetValue(key) ) == null)
                {
                    _rkeyStorage.SetValue(key, _config_dic["DEFAULT"][key]);
                    _config_dic["CURRENT"][key] = _config_dic["DEFAULT"][key];
                }
                else
                {
                    // The registry returns an object, and ToString leaves a string value as it is,
                    // so CURRENT always holds text. A value stored under this name as a number
                    // type, such as a DWORD, arrives as its decimal text.
                    _config_dic["CURRENT"][key] = tmpValRegistry.ToString();
                }


            // Probe index mapped to brush. The strings are ARGB hex codes parsed by
            // BrushConverter, with FF as the first byte meaning fully opaque. GetProbeColor hands
            // out these same brush objects, so every caller asking for a given index shares one
            // instance.
            _probe_color = new Dictionary<int, SolidColorBrush>()
            {
                { 0 , (SolidColorBrush)new BrushConverter().ConvertFromString("#FFfec007") },
                { 1 , (SolidColorBrush)new BrushConverter().ConvertFromString("#ffff2ce4") },
                { 2 , (SolidColorBrush)new BrushConverter().ConvertFromString("#FF00d000") },
                { 3 , (SolidColorBrush)new BrushConverter().ConvertFromString("#FF2195f2") }
            };

            // Built-in alloys, added before the file entries so that alloys.conf cannot override
            // these names. Temperatures are in Celsius. For example, 183.0 for "Sn 63 Pb (E)" is
            // shown by GetAlloyNameTemp as 361 when the unit is Fahrenheit, because 183 × 1.8 + 32
            // = 361.4 and the result is truncated.
            _alloy = new Dictionary<string, double>()
            {
                { "Sn 100 (100%)"   , 232.0 },
                { "Sn 63 Pb (E)"    , 183.0 },
                { "Sn 60 Pb (E)"    , 190.0 },
                { "Sn 50 Pb (E)"    , 216.0 },
                { "Pb 90 Sn"        , 300.0 },
                { "Pb 95 Sn"        , 312.0 },
                { "Sn 96 Ag"        , 221.0 },
                { "Sn 62 Pb Ag 2 (E)"   , 178.0 },
                { "Pb 88 Sn Ag 2"       , 302.0 },
                { "Pb 93 Sn Ag 1.5"     , 301.0 },
                { "Pb 97 Ag Sn"         , 310.0 },
                { "Sn 60 Pb Cu 2"       , 191.0 },
                { "Sn 60 Cu P"          , 190.0 },
                { "Sn 50 Pb Cd 18 (E)"  , 145.0 },
                { "Sn 50 Pb Bi 3"       , 212.0 },
                { "Sn 99 Sb (E)"        , 234.0 },
                { "Sn 95 Sb"            , 240.0 },
                { "Au 80 Sn (E)"        , 280.0 },
                { "Bi 57 Sn (E)"        , 138.0 },
                { "Sn 50 In"            , 125.0 },
                { "Pb 50 In"            , 209.0 },
                { "Pb 92 In Ag 2 (E)"   , 300.0 },
                { "In 97 Ag (E)"        , 143.0 },
                { "In 80 Pb Ag 5 (E)"   , 149.0 },
                { "Pb 97 Ag (E)"        , 304.0 },
            };

            // All static field initializers run before this constructor body, including _fvi and
            // _storage_path declared further down, so the chain GetAlloyPath → GetStoragePath →
            // GetFileVersionInfo finds them set to null and fills them. GetAlloyPath may create
            // both the storage folder and the file. It returns null only when the file could not
            // be found, copied or written, and then the built-in list is the whole table.
            string alloyPath = GetAlloyPath();
            if (!string.IsNullOrEmpty(alloyPath))
            {
                // A failure while reading the file is printed to the console, and the table keeps
                // its built-in entries.
                try
                {
                    // ReadAllLines loads the whole file into memory before any line is parsed.
                    foreach (string line in System.IO.File.ReadAllLines(alloyPath))
                    {
                        // Skips empty lines, lines made only of whitespace, and comment lines
                        // whose first non-space character is '#', such as the header that
                        // GetAlloyPath writes.
                        if (!string.IsNullOrEmpty(line) && !string.IsNullOrEmpty(line.Trim()) && !line.Trim().StartsWith("#"))
                        {
                            // Splitting on '=' must give exactly two parts. "Sn 50 In=125" becomes
                            // ["Sn 50 In", "125"], while a line with no '=' gives one part and a
                            // line with two gives three, and both are ignored.
                            string[] tmp = line.Split('=');
                            if (tmp.Length == 2)
                            {
                                // The name side of the line. It is empty when the line begins with
                                // '='.
                                string alloytxt = tmp[0];
                                if (!string.IsNullOrEmpty(alloytxt))
                                {
                                    // Trimming happens after the first emptiness check, so a name
                                    // made only of spaces passes that check and is caught by the
                                    // second check below.
                                    alloytxt = alloytxt.Trim();
                                    // double.TryParse uses the current culture, so the decimal
                                    // separator accepted in the file follows the machine's
                                    // regional settings. The number is taken as degrees Celsius,
                                    // which is how CurrentTemp later reads every entry of _alloy.
                                    // A name already present, built in or from an earlier line,
                                    // is skipped, and the lines after it are still read.
                                    if (!string.IsNullOrEmpty(alloytxt) && !_alloy.ContainsKey(alloytxt) && double.TryParse(tmp[1], out double temp))
                                    {
                                        // Example: "My Alloy = 250" gives the name "My Alloy" and
                                        // the value 250, because double.TryParse accepts spaces
                                        // before and after the number.
                                        _alloy.Add(alloytxt, temp);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The failure goes only to the console; nothing is shown to the user.
                    Console.WriteLine(e.ToString());
                }
            }
        }

        /// <summary>
        /// The only write path for settings. The registry is written first and the in-memory copy
        /// second, so if the registry write throws, CURRENT keeps its old value and the two stay in
        /// step. Keys are not checked against DEFAULT. A new setting must also be added there, or
        /// the next start will not load it into CURRENT and GetValue will throw for it.
        /// </summary>
        private static void SetValue(string key, string value)
        {
            _rkeyStorage.SetValue(key, value);
            // Values are stored as given. Callers pass bools and ints through ToString, so
            // booleans are stored as "True" or "False" and are lower-cased again when read.
            _config_dic["CURRENT"][key] = value;
        }

        private static string GetValue(string key)
        {
            // Reads only the in-memory table, never the registry, so the result reflects what was
            // loaded at startup plus every SetValue since. An unknown key throws
            // KeyNotFoundException. Every key this class reads is one of the seven DEFAULT keys.
            return _config_dic["CURRENT"][key];
        }

        /// <summary>
        /// Version information is read once and reused by later calls, including GetStoragePath,
        /// which takes its folder name from ProductName.
        /// </summary>
        private static FileVersionInfo _fvi = null;
        /// <summary>
        /// Get Software Version Informations
        /// </summary>
        /// <returns></returns>
        public static FileVersionInfo GetFileVersionInfo()
        {
            // The first call reads the version resource of the assembly that contains Conf; later
            // calls return the cached object.
            if (_fvi == null)
                _fvi = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

            return _fvi;
        }

        /// <summary>
        /// Get the folder path of the executable file
        /// </summary>
        /// <returns></returns>
        public static string GetBasePath()
        {
            // Location is the full path of the assembly file that contains Conf, and
            // GetDirectoryName removes the file name. GetAlloyPath looks in this folder for the
            // default alloys.conf.
            return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Cached storage folder path. It is set on the first GetStoragePath call and never
        /// recomputed.
        /// </summary>
        private static string _storage_path = null;
        /// <summary>
        /// Get or Create storage path and return path
        /// </summary>
        /// <returns></returns>
        public static string GetStoragePath()
        {
            if (_storage_path == null)
            {
                // The folder is named after the product and placed in the ApplicationData special
                // folder, the user's roaming profile data.
                _storage_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), GetFileVersionInfo().ProductName);
                try
                {
                    // Directory.CreateDirectory also creates missing parent folders and does
                    // nothing when the folder already exists, so this Exists test only saves a
                    // call.
                    if (!Directory.Exists(_storage_path))
                    {
                        Directory.CreateDirectory(_storage_path);
                    }
                }
                catch (Exception e)
                {
                    // A failure to create the folder is only logged. The path is still cached and
                    // returned, so later file operations under it, as in SerialDebugAppendLine and
                    // GetAlloyPath, fail inside their own try blocks.
                    Console.WriteLine(e);
                }
            }
            // Later calls return this same string, even if the folder was removed after the first
            // call.
            return _storage_path;
        }

        /// <summary>
        /// Appends one formatted line to serial_log.txt in the storage folder, but only while
        /// SerialDebug is on. format and args follow string.Format, so ("TX {0} bytes", 8) writes
        /// "TX 8 bytes".
        /// </summary>
        public static void SerialDebugAppendLine(string format, params object[] args)
        {
            // Checked first, so nothing is formatted or written when logging is off. The first
            // call also triggers the one-time parse of serial_debug.
            if (!SerialDebug)
                return;

            try
            {
                // The file is opened, appended to and closed on every call, and it is created if
                // it does not exist. A placeholder index beyond the number of args throws
                // FormatException, which is caught below together with I/O errors.
                File.AppendAllText(Path.Combine(GetStoragePath(), "serial_log.txt"), string.Format(format, args) + Environment.NewLine);
            }
            catch (Exception e)
            {
                // Logging failures are printed to the console and never reach the caller.
                Console.WriteLine(e);
            }
        }


        /// <summary>
        /// Return alloys path
        /// </summary>
        /// <returns></returns>
        public static string GetAlloyPath()
        {
            // Search order: first a copy in the user storage folder, then a default copy next to
            // the executable, which is copied into storage, and last a newly written template.
            // Once the storage copy exists, the other two sources are never consulted again.
            string filePath = Path.Combine(GetStoragePath(), "alloys.conf");

            if (File.Exists(filePath))
                return filePath;

            string defaultFilePath = Path.Combine(GetBasePath(), "alloys.conf");
            // Only the executable folder is searched for a default copy. If there is none, the
            // code goes straight to writing the template.
            if (File.Exists(defaultFilePath))
            {
                // Records whether the copy failed. On failure the method falls through to writing
                // the template instead of returning a path where no file was created.
                bool createError = false;
                try
                {
                    // File.Copy without the overwrite flag throws if the target already exists.
                    // That case is handled like any other copy failure.
                    File.Copy(defaultFilePath, filePath);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                    createError = true;
                }

                if (!createError)
                    return filePath;
            }

            // Writes a header of '#' lines, which the static constructor skips. The header
            // explains the name=temperature format in English and French and is followed by two
            // examples. Because every line written starts with '#', the new file adds no alloys
            // until uncommented lines are added to it.
            try
            {
                string text = "#----------------------------------------------------------------#" + Environment.NewLine;
                text += "#                                                                #" + Environment.NewLine;
                text += "#  This file allows you to add alloys.                           #" + Environment.NewLine;
                text += "#  Only one alloy per line formatted as below:                   #" + Environment.NewLine;
                text += "#  [alloy name]=[temperature in degrees celsius]                 #" + Environment.NewLine;
                text += "#                                                                #" + Environment.NewLine;
                text += "#----------------------------------------------------------------#" + Environment.NewLine;
                text += "#                                                                #" + Environment.NewLine;
                text += "#  Ce fichier permet d'ajouter des alliages.                     #" + Environment.NewLine;
                text += "#  Uniquement un alliage par ligne formaté comme ci-dessous :    #" + Environment.NewLine;
                text += "#  [nom de l'alliage]=[température en degrés celsius]            #" + Environment.NewLine;
                text += "#                                                                #" + Environment.NewLine;
                text += "#----------------------------------------------------------------#" + Environment.NewLine;
                // Both example names are already built in, so uncommenting these lines would still
                // add nothing: the loader ignores names that are already present.
                text += "# Example : " + Environment.NewLine;
                text += "# Pb 97 Ag Sn=310 " + Environment.NewLine;
                text += "# Sn 63 Pb (E)=183 " + Environment.NewLine;
                // WriteAllText creates the file, or replaces its content if it exists. It runs
                // only when neither the storage copy nor the default copy was usable.
                File.WriteAllText(filePath, text);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // Null makes the static constructor skip file reading entirely.
                return null;
            }

            return filePath;
        }

        /// <summary>
        /// Return value temperature, user unit temperature to celsius
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double BaseTemp(double value)
        {
            // Converts a value given in the chosen unit back to Celsius, the unit in which alloy
            // temperatures, MaxTemp and MinTemp are held. For example, 212 in Fahrenheit gives
            // (212 − 32) × 5/9 = 100, and 300 in Kelvin gives 26.85. The setting is compared in
            // lower case, so the stored "Kelvin" matches "kelvin".
            switch (GetValue("temp").ToLower())
            {
                case "celsius":
                    return value;
                case "fahrenheit":
                    // 5.0 / 9.0 keeps the division in floating point; the integer division 5 / 9
                    // would give 0 and make every result zero.
                    return (value - 32.0) * (5.0 / 9.0);
                case "kelvin":
                    return value - 273.15;
                // An unrecognised unit string leaves the value unchanged, the same as Celsius.
                default:
                    return value;
            }
        }

        public static double CurrentMaxTemp()
        {
            // MaxTemp is held in Celsius. With the unit set to Fahrenheit, 300 becomes 300 × 1.8 +
            // 32 = 572; in Kelvin it becomes 573.15.
            return CurrentTemp(MaxTemp);
        }

        public static double CurrentMinTemp()
        {
            // MinTemp 0 becomes 32 in Fahrenheit and 273.15 in Kelvin.
            return CurrentTemp(MinTemp);
        }

        /// <summary>
        /// Return value temperature, celsius to user unit temperature
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double CurrentTemp(double value)
        {
            // The inverse of BaseTemp: it takes Celsius and returns the chosen unit, so
            // BaseTemp(CurrentTemp(x)) gives back x up to floating-point rounding. For example,
            // 100 °C becomes 100 × 1.8 + 32 = 212 in Fahrenheit, or 373.15 in Kelvin.
            switch (GetValue("temp").ToLower())
            {
                case "celsius":
                    return value;
                case "fahrenheit":
                    return value * 1.8 + 32.0;
                case "kelvin":
                    return value + 273.15;
                // Unknown unit strings are shown as Celsius, the same fallback used by BaseTemp
                // and by the icon getter.
                default:
                    return value;
            }
        }

        public static PackIconKind Icon_Generic_CurrentTemp
        {
            get
            {
                // Picks the MaterialDesign icon for the chosen unit and falls back to the Celsius
                // icon for an unknown setting. UpdateTemp raises a change for this property name,
                // so bound icons switch when the unit changes.
                switch (GetValue("temp").ToLower())
                {
                    case "celsius":
                        return PackIconKind.TemperatureC;
                    case "fahrenheit":
                        return PackIconKind.TemperatureF;
                    case "kelvin":
                        return PackIconKind.TemperatureK;
                    default:
                        return PackIconKind.TemperatureC;
                }
            }
        }

        public static string Lang_Generic_CurrentTemp
        {
            get
            {
                // Looks up the long unit label in the current language. Unlike the icon getter, an
                // unknown unit gives an empty string rather than the Celsius label.
                switch (GetValue("temp").ToLower())
                {
                    case "celsius":
                        return _lang[GetValue("lang")]["Lang_Generic_Celsius"];
                    case "fahrenheit":
                        return _lang[GetValue("lang")]["Lang_Generic_Fahrenheit"];
                    case "kelvin":
                        return _lang[GetValue("lang")]["Lang_Generic_Kelvin"];
                    default:
                        return string.Empty;
                }
            }
        }

        public static string Lang_Generic_CurrentTempSign
        {
            get
            {
                // Same switch as Lang_Generic_CurrentTemp, but it returns the short sign, such as
                // "°F". GetAlloyNameTemp places this sign directly after the number.
                switch (GetValue("temp").ToLower())
                {
                    case "celsius":
                        return _lang[GetValue("lang")]["Lang_Generic_Celsius_Sign"];
                    case "fahrenheit":
                        return _lang[GetValue("lang")]["Lang_Generic_Fahrenheit_Sign"];
                    case "kelvin":
                        return _lang[GetValue("lang")]["Lang_Generic_Kelvin_Sign"];
                    default:
                        return string.Empty;
                }
            }
        }


        /// <summary>
        /// Temperature bounds in Celsius, converted for display by CurrentMaxTemp and
        /// CurrentMinTemp. They are public fields that can be changed at run time, and later
        /// conversions use whatever values they hold.
        /// </summary>
        public static int MaxTemp = 300;
        public static int MinTemp = 0;

        /// <summary>
        /// Every Lang_ property below reads the lang setting on each access and indexes _lang with
        /// it. Nothing is cached, so the returned text follows the latest SetLanguages call. A
        /// property name and its key must stay identical, because SetLanguages raises change events
        /// by key name.
        /// </summary>
        public static string Lang_Error_Disconnected { get => _lang[GetValue("lang")]["Lang_Error_Disconnected"]; }
        public static string Lang_Error_Probes { get => _lang[GetValue("lang")]["Lang_Error_Probes"]; }
        public static string Lang_Error_Probes_Reference { get => _lang[GetValue("lang")]["Lang_Error_Probes_Reference"]; }
        public static string Lang_Error_Probes_Reference_NotSupported { get => _lang[GetValue("lang")]["Lang_Error_Probes_Reference_NotSupported"]; }
        public static string Lang_Error_StatusInfo { get => _lang[GetValue("lang")]["Lang_Error_StatusInfo"]; }
        public static string Lang_Error_CycleInfo { get => _lang[GetValue("lang")]["Lang_Error_CycleInfo"]; }
        public static string Lang_Error_CycleStart { get => _lang[GetValue("lang")]["Lang_Error_CycleStart"]; }
        public static string Lang_Error_Step { get => _lang[GetValue("lang")]["Lang_Error_Step"]; }
        public static string Lang_Error_NotSupported { get => _lang[GetValue("lang")]["Lang_Error_NotSupported"]; }
        public static string Lang_Error_OvenParameter { get => _lang[GetValue("lang")]["Lang_Error_OvenParameter"]; }
        public static string Lang_Error_StepOverMax { get => _lang[GetValue("lang")]["Lang_Error_StepOverMax"]; }
        public static string Lang_Error_StepOverMin { get => _lang[GetValue("lang")]["Lang_Error_StepOverMin"]; }




        /// <summary>
        /// Generic words shared by many screens, looked up the same way as the error texts above.
        /// </summary>
        public static string Lang_Generic_Model { get => _lang[GetValue("lang")]["Lang_Generic_Model"]; }
        public static string Lang_Generic_Stopped { get => _lang[GetValue("lang")]["Lang_Generic_Stopped"]; }
        public static string Lang_Generic_DoorOpen { get => _lang[GetValue("lang")]["Lang_Generic_DoorOpen"]; }
        public static string Lang_Generic_Preheat { get => _lang[GetValue("lang")]["Lang_Generic_Preheat"]; }
        public static string Lang_Generic_Cooling { get => _lang[GetValue("lang")]["Lang_Generic_Cooling"]; }
        public static string Lang_Generic_Ready { get => _lang[GetValue("lang")]["Lang_Generic_Ready"]; }
        public static string Lang_Generic_Cycle { get => _lang[GetValue("lang")]["Lang_Generic_Cycle"]; }
        public static string Lang_Generic_End { get => _lang[GetValue("lang")]["Lang_Generic_End"]; }
        public static string Lang_Generic_Error { get => _lang[GetValue("lang")]["Lang_Generic_Error"]; }
        public static string Lang_Generic_Info { get => _lang[GetValue("lang")]["Lang_Generic_Info"]; }
        public static string Lang_Generic_Warning { get => _lang[GetValue("lang")]["Lang_Generic_Warning"]; }
        public static string Lang_Generic_Question { get => _lang[GetValue("lang")]["Lang_Generic_Question"]; }
        public static string Lang_Generic_Yes { get => _lang[GetValue("lang")]["Lang_Generic_Yes"]; }
        /// <summary>
        /// GetAlloyNameTemp also returns this word when no known alloy name is given.
        /// </summary>
        public static string Lang_Generic_No { get => _lang[GetValue("lang")]["Lang_Generic_No"]; }
        public static string Lang_Generic_Ok { get => _lang[GetValue("lang")]["Lang_Generic_Ok"]; }
        public static string Lang_Generic_Sure { get => _lang[GetValue("lang")]["Lang_Generic_Sure"]; }
        public static string Lang_Generic_Cancel { get => _lang[GetValue("lang")]["Lang_Generic_Cancel"]; }
        public static string Lang_Generic_Next { get => _lang[GetValue("lang")]["Lang_Generic_Next"]; }
        public static string Lang_Generic_Previous { get => _lang[GetValue("lang")]["Lang_Generic_Previous"]; }
        public static string Lang_Generic_Seconds { get => _lang[GetValue("lang")]["Lang_Generic_Seconds"]; }
        public static string Lang_Generic_Second { get => _lang[GetValue("lang")]["Lang_Generic_Second"]; }
        public static string Lang_Generic_Auto { get => _lang[GetValue("lang")]["Lang_Generic_Auto"]; }
        public static string Lang_Generic_Manual { get => _lang[GetValue("lang")]["Lang_Generic_Manual"]; }
        /// <summary>
        /// The three unit labels and signs are also returned by unit through
        /// Lang_Generic_CurrentTemp and Lang_Generic_CurrentTempSign.
        /// </summary>
        public static string Lang_Generic_Celsius { get => _lang[GetValue("lang")]["Lang_Generic_Celsius"]; }
        public static string Lang_Generic_Fahrenheit { get => _lang[GetValue("lang")]["Lang_Generic_Fahrenheit"]; }
        public static string Lang_Generic_Kelvin { get => _lang[GetValue("lang")]["Lang_Generic_Kelvin"]; }
        public static string Lang_Generic_Celsius_Sign { get => _lang[GetValue("lang")]["Lang_Generic_Celsius_Sign"]; }
        public static string Lang_Generic_Fahrenheit_Sign { get => _lang[GetValue("lang")]["Lang_Generic_Fahrenheit_Sign"]; }
        public static string Lang_Generic_Kelvin_Sign { get => _lang[GetValue("lang")]["Lang_Generic_Kelvin_Sign"]; }

        /// <summary>
        /// Menu captions. Only the lookup key differs from one getter to the next.
        /// </summary>
        public static string Lang_Menu_File { get => _lang[GetValue("lang")]["Lang_Menu_File"]; }
        public static string Lang_Menu_File_New { get => _lang[GetValue("lang")]["Lang_Menu_File_New"]; }
        public static string Lang_Menu_File_Open { get => _lang[GetValue("lang")]["Lang_Menu_File_Open"]; }
        public static string Lang_Menu_File_Close { get => _lang[GetValue("lang")]["Lang_Menu_File_Close"]; }
        public static string Lang_Menu_File_Save { get => _lang[GetValue("lang")]["Lang_Menu_File_Save"]; }
        public static string Lang_Menu_File_SaveAs { get => _lang[GetValue("lang")]["Lang_Menu_File_SaveAs"]; }
        public static string Lang_Menu_File_Print { get => _lang[GetValue("lang")]["Lang_Menu_File_Print"]; }
        public static string Lang_Menu_File_Export { get => _lang[GetValue("lang")]["Lang_Menu_File_Export"]; }
        public static string Lang_Menu_File_ExportPDF { get => _lang[GetValue("lang")]["Lang_Menu_File_ExportPDF"]; }
        public static string Lang_Menu_File_ExportCSV { get => _lang[GetValue("lang")]["Lang_Menu_File_ExportCSV"]; }
        public static string Lang_Menu_File_ExportJPG { get => _lang[GetValue("lang")]["Lang_Menu_File_ExportJPG"]; }
        public static string Lang_Menu_File_Exit { get => _lang[GetValue("lang")]["Lang_Menu_File_Exit"]; }

        /// <summary>
        /// Captions for the View menu and its entries.
        /// </summary>
        public static string Lang_Menu_View { get => _lang[GetValue("lang")]["Lang_Menu_View"]; }
        public static string Lang_Menu_View_LinearStep { get => _lang[GetValue("lang")]["Lang_Menu_View_LinearStep"]; }
        public static string Lang_Menu_View_FullScreen { get => _lang[GetValue("lang")]["Lang_Menu_View_FullScreen"]; }
        public static string Lang_Menu_View_Languages { get => _lang[GetValue("lang")]["Lang_Menu_View_Languages"]; }
        public static string Lang_Menu_View_Temperature { get => _lang[GetValue("lang")]["Lang_Menu_View_Temperature"]; }
        /// <summary>
        /// These three names are aliases that return the matching Lang_Generic_ unit label; they
        /// have no key of their own in _lang.
        /// </summary>
        public static string Lang_Menu_View_Temperature_Celsius { get => Lang_Generic_Celsius; }
        public static string Lang_Menu_View_Temperature_Fahrenheit { get => Lang_Generic_Fahrenheit; }
        public static string Lang_Menu_View_Temperature_Kelvin { get => Lang_Generic_Kelvin; }

        /// <summary>
        /// Captions for the Tools menu and its entries.
        /// </summary>
        public static string Lang_Menu_Tools { get => _lang[GetValue("lang")]["Lang_Menu_Tools"]; }
        public static string Lang_Menu_Tools_DetectHardware { get => _lang[GetValue("lang")]["Lang_Menu_Tools_DetectHardware"]; }
        public static string Lang_Menu_Tools_ProbesCalibration { get => _lang[GetValue("lang")]["Lang_Menu_Tools_ProbesCalibration"]; }
        public static string Lang_Menu_Tools_SerialLatency { get => _lang[GetValue("lang")]["Lang_Menu_Tools_SerialLatency"]; }
        public static string Lang_Menu_Tools_SerialCom { get => _lang[GetValue("lang")]["Lang_Menu_Tools_SerialCom"]; }
        public static string Lang_Menu_Tools_EditAlloy { get => _lang[GetValue("lang")]["Lang_Menu_Tools_EditAlloy"]; }

        /// <summary>
        /// Title and hint texts for the cycle name dialog.
        /// </summary>
        public static string Lang_Dialog_Cycle_Title_New { get => _lang[GetValue("lang")]["Lang_Dialog_Cycle_Title_New"]; }
        public static string Lang_Dialog_Cycle_Title_Edit { get => _lang[GetValue("lang")]["Lang_Dialog_Cycle_Title_Edit"]; }
        public static string Lang_Dialog_Cycle_Hint { get => _lang[GetValue("lang")]["Lang_Dialog_Cycle_Hint"]; }

        /// <summary>
        /// Titles of the step dialogs for adding, editing and deleting a step.
        /// </summary>
        public static string Lang_Dialog_Palier_Title_New { get => _lang[GetValue("lang")]["Lang_Dialog_Palier_Title_New"]; }
        public static string Lang_Dialog_Palier_Title_Edit { get => _lang[GetValue("lang")]["Lang_Dialog_Palier_Title_Edit"]; }
        public static string Lang_Dialog_Palier_Title_Delete { get => _lang[GetValue("lang")]["Lang_Dialog_Palier_Title_Delete"]; }

        public static string Lang_Dialog_Probe_Title_Edit { get => _lang[GetValue("lang")]["Lang_Dialog_Probe_Title_Edit"]; }
        public static string Lang_Dialog_Probe_Hint { get => _lang[GetValue("lang")]["Lang_Dialog_Probe_Hint"]; }

        /// <summary>
        /// Title and question of the dialog whose English text asks whether to start in offline
        /// mode.
        /// </summary>
        public static string Lang_Dialog_SerialNotDetected_Title { get => _lang[GetValue("lang")]["Lang_Dialog_SerialNotDetected_Title"]; }
        public static string Lang_Dialog_SerialNotDetected_Ask { get => _lang[GetValue("lang")]["Lang_Dialog_SerialNotDetected_Ask"]; }

        public static string Lang_Dialog_OpenNow { get => _lang[GetValue("lang")]["Lang_Dialog_OpenNow"]; }
        public static string Lang_Dialog_PreviewPrint { get => _lang[GetValue("lang")]["Lang_Dialog_PreviewPrint"]; }

        /// <summary>
        /// Caption shown while the search for a connected oven runs, followed by labels for cycle
        /// fields and probes.
        /// </summary>
        public static string Lang_Window_HardwareDetect { get => _lang[GetValue("lang")]["Lang_Window_HardwareDetect"]; }
        public static string Lang_Cycle_Probes { get => _lang[GetValue("lang")]["Lang_Cycle_Probes"]; }
        public static string Lang_Cycle_Probe { get => _lang[GetValue("lang")]["Lang_Cycle_Probe"]; }
        public static string Lang_Cycle_Probe_Internal { get => _lang[GetValue("lang")]["Lang_Cycle_Probe_Internal"]; }
        public static string Lang_Cycle_Probe_External { get => _lang[GetValue("lang")]["Lang_Cycle_Probe_External"]; }
        public static string Lang_Cycle_Probe_Reference { get => _lang[GetValue("lang")]["Lang_Cycle_Probe_Reference"]; }
        public static string Lang_Cycle_Steps { get => _lang[GetValue("lang")]["Lang_Cycle_Steps"]; }
        public static string Lang_Cycle_Parameters { get => _lang[GetValue("lang")]["Lang_Cycle_Parameters"]; }
        public static string Lang_Cycle_Name { get => _lang[GetValue("lang")]["Lang_Cycle_Name"]; }
        public static string Lang_Cycle_Comment { get => _lang[GetValue("lang")]["Lang_Cycle_Comment"]; }
        public static string Lang_Cycle_PreHeatTemp { get => _lang[GetValue("lang")]["Lang_Cycle_PreHeatTemp"]; }
        public static string Lang_Cycle_FanTime { get => _lang[GetValue("lang")]["Lang_Cycle_FanTime"]; }
        public static string Lang_Cycle_Alloy { get => _lang[GetValue("lang")]["Lang_Cycle_Alloy"]; }


        /// <summary>
        /// Serial port refresh time
        /// </summary>
        public static int SerialLatency
        {
            get
            {
                // Validation runs only while the cache is below SerialLatencyMin. That covers the
                // first read, when the cache is -1, and any time the setter has stored a smaller
                // number. Example: a stored "10" parses to 10, which is below 20, so both the
                // cache and the setting become 20. A stored "abc" fails TryParse, which sets the
                // cache to 0, and is replaced the same way.
                if (_serialLatency < SerialLatencyMin)
                    if (!int.TryParse(GetValue("serial_latency").ToLower(), out _serialLatency) || _serialLatency < SerialLatencyMin)
                    {
                        _serialLatency = SerialLatencyMin;
                        // Writing the clamped value back means the next start reads a valid
                        // latency straight away.
                        SetValue("serial_latency", _serialLatency.ToString());
                    }

                return _serialLatency;
            }
            set
            {
                // There is no range check here. A value under SerialLatencyMin is stored as given
                // and raised to the minimum on the next read, which also rewrites the setting.
                // Example: setting 5 stores "5", and the next get returns 20 and stores "20".
                _serialLatency = value;
                SetValue("serial_latency", value.ToString());
            }
        }

        /// <summary>
        /// Serial port debug mode (spam log)
        /// </summary>
        public static bool SerialDebug
        {
            get
            {
                // Parsed only once. Convert.ToBoolean accepts "true" or "false" in any letter case
                // and throws FormatException for anything else, such as a registry value edited to
                // "1".
                if (!_serialDebug.HasValue)
                    _serialDebug = Convert.ToBoolean(GetValue("serial_debug").ToLower());

                return (bool)_serialDebug;
            }
            set
            {
                // The cache and the stored text are updated together, so later reads never go back
                // to the string.
                _serialDebug = value;
                SetValue("serial_debug", value.ToString());
            }
        }

        /// <summary>
        /// Serial port oven number
        /// </summary>
        public static int SerialCom
        {
            get
            {
                // Convert.ToInt32 parses the stored text once, for example "-1" from the defaults,
                // and throws FormatException if the text is not a whole number.
                if (!_serialCom.HasValue)
                    _serialCom = Convert.ToInt32(GetValue("serial_com").ToLower());

                return (int)_serialCom;
            }
            set
            {
                // Updates the cache and the stored text together. SerialComAuto and
                // SerialComManual see the new number on their next read.
                _serialCom = value;
                SetValue("serial_com", value.ToString());
            }
        }
        /// <summary>
        /// Derived from the stored serial_com text on every read. A number of zero or below counts
        /// as automatic, for example the default -1, and anything above zero counts as manual. The
        /// setter body is empty, so assigning this property or SerialComManual changes nothing; the
        /// choice moves only through SerialCom.
        /// </summary>
        public static bool SerialComAuto { get => (Convert.ToInt32(GetValue("serial_com").ToLower()) <= 0); set { } }
        /// <summary>
        /// The exact complement of SerialComAuto for any numeric setting.
        /// </summary>
        public static bool SerialComManual { get => Convert.ToInt32(GetValue("serial_com").ToLower()) > 0; set { } }


        /// <summary>
        /// Return fullscreen 
        /// </summary>
        public static bool FullScreen
        {
            // Parsed from the stored text on every read instead of being cached. No change event
            // is raised when it is set.
            get => Convert.ToBoolean(GetValue("full_screen").ToLower());
            set => SetValue("full_screen", value.ToString());
        }

        /// <summary>
        /// Return linear step
        /// </summary>
        public static bool LinearStep
        {
            // Same scheme as FullScreen: parsed on every read and written through SetValue when
            // set.
            get => Convert.ToBoolean(GetValue("linear_step").ToLower());
            set => SetValue("linear_step", value.ToString());
        }

        /// <summary>
        /// Displays temperatures in Kelvin.
        /// </summary>
        public static bool Kelvin
        {
            // The three unit flags form a single choice. Each getter compares the one temp
            // setting, so at most one of them is true. Setting one of them to true stores its unit
            // name, which turns the other two false.
            get => GetValue("temp").ToLower() == "kelvin";
            set
            {
                // Assigning false stores nothing; only an assignment of true changes the unit.
                if (value)
                    SetValue("temp", "Kelvin");

                // All three flags are announced because selecting one also changes the other two.
                // UpdateTemp then refreshes the unit label, sign and icon. This happens even when
                // false was assigned.
                foreach (string prop in new string[] { "Celsius", "Fahrenheit", "Kelvin" })
                    OnStaticPropertyChanged(prop);
                UpdateTemp();
            }
        }

        /// <summary>
        /// Displays temperatures in Fahrenheit.
        /// </summary>
        public static bool Fahrenheit
        {
            // Same pattern as Kelvin, with the stored unit name "Fahrenheit".
            get => GetValue("temp").ToLower() == "fahrenheit";
            set
            {
                if (value)
                    SetValue("temp", "Fahrenheit");

                foreach (string prop in new string[] { "Celsius", "Fahrenheit", "Kelvin" })
                    OnStaticPropertyChanged(prop);
                UpdateTemp();
            }
        }

        /// <summary>
        /// Displays temperatures in Celsius.
        /// </summary>
        public static bool Celsius
        {
            // Same pattern as Kelvin, with the stored unit name "Celsius", which is also the
            // default in DEFAULT.
            get => GetValue("temp").ToLower() == "celsius";
            set
            {
                if (value)
                    SetValue("temp", "Celsius");

                foreach (string prop in new string[] { "Celsius", "Fahrenheit", "Kelvin" })
                    OnStaticPropertyChanged(prop);
                UpdateTemp();
            }
        }

        /// <summary>
        /// Returns the alloy temperature in the current temperature unit
        /// </summary>
        /// <param name="alloy"></param>
        /// <returns></returns>
        public static double? GetAlloyTemp(string alloy)
        {
            // Returns null for a null, empty or unknown name, so callers can tell "no alloy" apart
            // from a temperature of zero. Names must match exactly, including case and spacing,
            // because the dictionary uses the default string comparer.
            if (string.IsNullOrEmpty(alloy) || !_alloy.ContainsKey(alloy))
                return null;

            // Converts the Celsius entry to the chosen unit. For example, "Bi 57 Sn (E)" at 138 °C
            // returns 411.15 when the unit is Kelvin.
            return CurrentTemp(_alloy[alloy]);
        }

        /// <summary>
        /// Returns an alloy/temperature string formatted for cycle name preview
        /// </summary>
        /// <param name="alloy"></param>
        /// <returns></returns>
        public static string GetAlloyNameTemp(string alloy)
        {
            // An unknown or empty name gives the translated word for No instead of a temperature
            // line.
            if (string.IsNullOrEmpty(alloy) || !_alloy.ContainsKey(alloy))
                return Lang_Generic_No;

            // The temperature is truncated to int and left-aligned in four characters, followed by
            // the unit sign, a dash, and the name left-aligned in twenty characters. Example in
            // Celsius: "Sn 63 Pb (E)" gives "183 °C - Sn 63 Pb (E)" followed by eight padding
            // spaces. In a fixed-width font, names shorter than twenty characters then end at the
            // same column.
            return $"{(int)Conf.CurrentTemp(_alloy[alloy]),-4}{Conf.Lang_Generic_CurrentTempSign} - {alloy,-20}";
        }

        /// <summary>
        /// Return alloys list and temperature dictionary
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, double> GetAlloyTemps()
        {
            // Returns the live table, not a copy, so a caller that adds or removes entries changes
            // what GetAlloyTemp and GetAlloyNameTemp see. Values are in Celsius; pass them through
            // CurrentTemp before showing them.
            return _alloy;
        }

        /// <summary>
        /// Return array of available language
        /// </summary>
        public static string[] Langs => _lang.Keys.ToArray();

        /// <summary>
        /// Update temperature unit value
        /// </summary>
        private static void UpdateTemp()
        {
            // Raises change events for the three unit-dependent properties so bindings re-read the
            // label, the sign and the icon. It does not touch the stored unit.
            OnStaticPropertyChanged(nameof(Lang_Generic_CurrentTemp));
            OnStaticPropertyChanged(nameof(Lang_Generic_CurrentTempSign));

            OnStaticPropertyChanged(nameof(Icon_Generic_CurrentTemp));
        }

        /// <summary>
        /// Set / Change language
        /// </summary>
        /// <param name="lang"></param>
        public static void SetLanguages(string lang)
        {
            // The language is stored before any event fires, so a handler that re-reads a property
            // already gets the new text. lang must be a key of _lang, because the loop below
            // indexes _lang[lang] and throws KeyNotFoundException for any other name.
            SetValue("lang", lang);
            // Raises one event per translation key. Because the keys equal the Lang_ property
            // names, each bound caption re-reads its text.
            foreach (string prop in _lang[lang].Keys)
            {
                OnStaticPropertyChanged(prop);
            }
            // The unit label and sign are translated too, but they have no keys of their own in
            // _lang, so they are refreshed here.
            UpdateTemp();
        }

        /// <summary>
        /// Return probe color by probe index
        /// </summary>
        /// <param name="probe"></param>
        /// <returns></returns>
        public static SolidColorBrush GetProbeColor(int probe)
        {
            // Indexes 0 to 3 return the shared brushes from _probe_color. Any other index gets a
            // newly built brush on each call.
            if (!_probe_color.ContainsKey(probe))
                return (SolidColorBrush)new BrushConverter().ConvertFromString("#FFFFFF");

            return _probe_color[probe];
        }



        /// <summary>
        /// Properties List Generate
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        /// <summary>
        /// Event StaticPropertyChanged caller
        /// </summary>
        /// <param name="propertyName"></param>
        private static void OnStaticPropertyChanged(string propertyName)
        {
            // Static members have no instance, so the sender is null, and with no subscribers the
            // null-conditional call does nothing. WPF recognises a public static event with this
            // name and handler type and uses it to refresh bindings to static properties of Conf.
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }
    }
}
