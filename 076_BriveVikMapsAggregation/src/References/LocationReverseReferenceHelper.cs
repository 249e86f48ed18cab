/*
 * Changes and queries which referencing keys point at a given referenced key in an
 * AggregationStructure. ChangeReferencingKeys first detaches every key that currently references
 * the target, then attaches the new keys, all between BeginInit and EndInit. Each write goes
 * through Assign, which snapshots the key's current targets into a rollback action before calling
 * SetReference. If anything throws, those snapshots are replayed in reverse and the exception is
 * rethrown. GetLocationsBelongingTo reads the other direction and treats DBNull.Value as the key
 * for unassigned entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Logging;
using BriveVik.Maps.Aggregation.Common.Internal;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Maps.Aggregation.References
{
    public static class LocationReverseReferenceHelper
    {
        /// <summary>
        /// The reverse lookup through DualReference is copied into an array, so callers get a fixed
        /// list that later reference writes do not alter while they iterate.
        /// </summary>
        public static object[] GetReferencingKeys( AggregationStructure ast, object referencedKey )
        {
            IEnumerable enu = ast.DualReference.ContainedSegments(referencedKey);
            object[] keys = enu.Cast<object>().ToArray();
            return keys;
        }

        /// <summary>
        /// The snapshot is taken with ToArray when the action is created, not when it runs. The
        /// returned action writes exactly those targets back for baseKey with ReplaceExisting.
        /// </summary>
        static Action CreateRollbackAction( IWritableReference wr, object baseKey )
        {
            object[] alt = wr.BelongsTo(baseKey).Cast<object>().ToArray();
            Action a = ()=>wr.SetReference(baseKey, alt, ReferenceUpdateMode.ReplaceExisting );

            return a;
        }

        static void Assign(IWritableReference wr, object fromKey, object toKey, List<Action> rollbackItems, ReferenceUpdateMode rum )
        {
            Assign(wr, fromKey, new object[] { toKey }, rollbackItems, rum );
        }

        /// <summary>
        /// The rollback action is registered before the write. A write that returns false or throws
        /// is therefore undone together with all earlier writes when ChangeReferencingKeys catches
        /// the exception.
        /// </summary>
        static void Assign( IWritableReference wr, object fromKey, IEnumerable toKeys, List<Action> rollbackItems, ReferenceUpdateMode rum )
        {
            Action rollbackAction = CreateRollbackAction( wr, fromKey );
            rollbackItems.Add( rollbackAction );

            bool ok = wr.SetReference( fromKey, toKeys, rum );

            if ( !ok )
                throw new Exception( "Update nicht möglich." );
        }

        /// <summary>
        /// Hebt den momentanen Bezug des mit dieser Struktur gebundenen Gebiets auf einen and anderes um -> Bezieht momentanen anderen als diesen mit ein...
        /// </summary>
        /// <param name="ast"></param>
        /// <param name="referencedKey"></param>
        /// <param name="newReferencingKeys"></param>
        public static void ChangeReferencingKeys( AggregationStructure ast, object referencedKey, object[] newReferencingKeys )
        {
            // This check comes before BeginInit, so an unsupported reference throws without
            // entering init mode and without needing EndInit.
            IWritableReference wr = ast.Reference as IWritableReference;
            if ( wr == null )
            {
                throw new NotSupportedException();
            }

            ast.BeginInit();

            List<Action> rollbackItems = new List<Action>();

            bool useOneToOneAssignment = false;

            if ( ast.Reference is DataSourceReference )
            {
                useOneToOneAssignment = ( ( DataSourceReference ) ast.Reference ).UseOneToOneAssignment;
            }

            // The mode is used only for the final write in single assignment: it replaces the
            // key's target in one-to-one mode and adds to it otherwise.
            ReferenceUpdateMode rumInitial = useOneToOneAssignment ? ReferenceUpdateMode.AlwaysReplaceReference : ReferenceUpdateMode.AlwaysAddReference;

            try
            {
                // 1) Den/die bisherigen Referenzierenden Schlüssel ermitteln.
                object[] referencingKeys = GetReferencingKeys( ast, referencedKey );

                // 2) Für jeden bisher referenzierenden Schlüssel den Bezug aufheben.

                // Wenn OneToOneAssignment, sind dies DBNull.Value bzw. andere Schlüssel, die diesen ausschließlich referenzierten.
                if ( useOneToOneAssignment && referencingKeys.Length == 1 )
                {
                    // In one-to-one mode a single previous referencing key points only at this
                    // target, so it is reset to DBNull.Value. With zero or several previous keys,
                    // nothing is detached here.
                    Assign( wr, referencingKeys[ 0 ], DBNull.Value, rollbackItems, ReferenceUpdateMode.ReplaceExisting );
                }
                else if ( !useOneToOneAssignment && referencingKeys.Length > 0 )
                {
                    // Wenn MultiAssignment, die bisher zugeordneten Gebiete ermitteln und jeweils um diesen den Bezug aufheben.
                    for ( int i = 0; i < referencingKeys.Length; i++ )
                    {
                        // Example: if key A belongs to X and Y and referencedKey is X,
                        // remainingKeys is [Y] and A is rewritten to reference only Y. If A
                        // belonged only to X, it is set to DBNull.Value.
                        object referencingKey = referencingKeys[ i ];
                        // Bisher zugeordnet: DBNull.Value oder alle Gebiete außer diesem...
                        object[] remainingKeys = ( from _k in ast.Reference.BelongsTo( referencingKey ).Cast<object>()
                                                   where !object.Equals( _k, referencedKey )
                                                   select _k ).ToArray();

                        // Wenn der Schlüssel bisher keinem anderen Schlüssel zugeordnet war... referenziert er DBNull.Value
                        if ( remainingKeys.Length == 0 )
                        {
                            Assign( wr, referencingKey, DBNull.Value, rollbackItems, ReferenceUpdateMode.ReplaceExisting );
                        }
                        else
                        {
                            Assign( wr, referencingKey, remainingKeys, rollbackItems, ReferenceUpdateMode.ReplaceExisting );
                        }
                    }

                    // PerformDeletion runs only after every detach write in the loop returned
                    // true. In one-to-one mode this branch is skipped.
                    if ( ast.Reference is DataSourceReference )
                    {
                        // Historien-Bezüge löschen,
                        ( ( DataSourceReference ) ast.Reference ).PerformDeletion();
                    }
                }

                // 3) Die neuen Referenzierenden Schlüssel registrieren.

                // Wenn Einfachauswahl ist und die Einfachauswahl erfolgenden darf.
                if ( !ast.Reference.UseMultiAssignment )
                {
                    // Single assignment accepts zero or one new key. For an empty array,
                    // FirstOrDefault yields DBNull.Value as the new referencing key.
                    if ( newReferencingKeys.Length > 1 )
                        throw new ArgumentOutOfRangeException( "7765438693: Wenn keine Multiselektion erlaubt ist, darf der Standort nur einem neuen Gebiet zugeordnet werden." );

                    object newReferencingKey = newReferencingKeys.FirstOrDefault( DBNull.Value );

                    TraceHelper.Assert( rumInitial == ReferenceUpdateMode.ReplaceExisting, false );

                    Assign( wr, newReferencingKey, referencedKey, rollbackItems, rumInitial );
                }
                else
                {
                    // Prüfung: Multiselektion nur in diesem Fall zulässig ist, ist in obigem Block gewährleistet.
                    IDualReference dr = ast.Reference as IDualReference;
                    // This is thrown inside the try, so any detach writes from step 2 are rolled
                    // back before the exception leaves the method.
                    if ( dr == null )
                    {
                        throw new NotSupportedException();
                    }

                    for ( int i = 0; i < newReferencingKeys.Length; i++ )
                    {
                        object newReferencingKey = newReferencingKeys[ i ];
                        object[] alt = ast.Reference.BelongsTo( newReferencingKey ).Cast<object>().ToArray();

                        if ( alt.Length == 0 )
                        {
                            // A key with no current targets gets the target added directly.
                            Assign( wr, newReferencingKey, referencedKey, rollbackItems, ReferenceUpdateMode.AlwaysAddReference );
                        }
                        else
                        {
                            // Union drops duplicates. If B references [Y] and referencedKey is X,
                            // B becomes [Y, X]. If B already references X, its list is written
                            // back unchanged.
                            Assign( wr, newReferencingKey, alt.Union( new object[] { referencedKey } ), rollbackItems, ReferenceUpdateMode.ReplaceExisting );
                        }
                    }

                    // Historien-Bezüge löschen,
                    if ( ast.Reference is DataSourceReference )
                        ( ( DataSourceReference ) ast.Reference ).PerformDeletion();
                }
            }
            catch ( Exception )
            {
                // Reverse order applies the earliest snapshot last. A key written twice, detached
                // in step 2 and attached in step 3, therefore ends with its original targets.
                foreach ( Action act in rollbackItems.Reverse<Action>() )
                    act();
                throw;
            }
            finally
            {
                // EndInit runs on success and after rollback alike, pairing the BeginInit above.
                ast.EndInit();
            }
        }

        /// <summary>
        /// Returns a sequential enumeration of the locations that belong to the district identified by the given key.
        /// </summary>
        public static IEnumerable GetLocationsBelongingTo( AggregationStructure astLocations, object districtKey )
        {
            // DBNull.Value is a singleton, so comparing references with == identifies it. Any
            // other key is looked up directly.
            if ( districtKey == DBNull.Value )
            {
                return GetUnassignedLocations( astLocations );
            }

            return astLocations.Reference.BelongsTo( districtKey );
        }

        /// <summary>
        /// This is a lazy iterator: nothing is read until enumeration, and each enumeration queries
        /// both sources again. Keys referencing DBNull.Value come first, followed by the keys from
        /// GetUnreferencedKeys.
        /// </summary>
        static IEnumerable GetUnassignedLocations( AggregationStructure astLocations )
        {
            // Die den Schlüssel DBNull.Value referenzierenden...
            foreach ( object number in astLocations.Reference.BelongsTo( DBNull.Value ) )
            {
                yield return number;
            }


            // Die nicht referenzierten...
            IEnumerable numbers = astLocations.GetUnreferencedKeys();
            foreach ( object number in numbers )
            {
                yield return number;
            }
        }
    }
}
